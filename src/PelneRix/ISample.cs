namespace PelneRix
{
	/// <summary> Class that represents a sample point </summary>
	public class ISample
	{
		/// <summary>
		/// time of the sample
		/// </summary>
		public double Time    { get; set; }
		/// <summary>
		/// current in  samples
		/// </summary>
		public double Current { get; set; }
	}//eom class
}
