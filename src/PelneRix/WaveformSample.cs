namespace PelneRix
{
    /// <summary> A waveform sample: an ISample whose Value is its Current, so it can feed WaveformChart.m_Samples. </summary>
    public class WaveformSample : ISample
    {
        public double Value
        {
            get { return Current; }
            set { Current = value; }
        }

        public WaveformSample(double sampleTime, double sampleValue)
        {
            Time = sampleTime;
            Value = sampleValue;
        }
    }
}
