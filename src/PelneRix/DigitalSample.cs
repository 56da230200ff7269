/*
 * Holds one digital sample: an integer state and the time it was taken.
 */
namespace PelneRix
{
    public class DigitalSample
    {
        public int Value { get; set; }
        public double Time { get; set; }

        public DigitalSample(double sampleTime, int sampleValue)
        {
            Time = sampleTime;
            Value = sampleValue;
        }
    }

}
