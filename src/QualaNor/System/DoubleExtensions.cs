namespace System
{
	public static class DoubleExtensions
	{
		/// <summary>
		/// The remainder of a division that is never negative for a positive modulus: -10.Mod(360) is 350.
		/// </summary>
		public static double Mod(this double value, double modulus)
		{
			return ((value % modulus) + modulus) % modulus;
		}
	}
}
