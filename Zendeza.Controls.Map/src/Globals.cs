namespace Zendeza.Controls.Map
{
	/// <summary>
	/// Container for native constants and static functions
	/// </summary>
	static internal class Globals
	{
		/// <summary>
		/// Controls map Radius.
		/// </summary>
		public const int MapRadius = 100;

		/// <summary>
		/// Gets the controls map size.
		/// </summary>
		public const int MapDiameter = 2 * MapRadius;

		/// <summary>
		/// Gets the controls map phi angle.
		/// </summary>
		public const int MapNumPhi = 80;

		/// <summary>
		/// Gets the controls map theta angle.
		/// </summary>
		public const int MapNumTheta = 120;

		/// <summary>
		/// Gets the controls map electrode radius.
		/// </summary>
		public const int ElectrodeRadius = 7;

		/// <summary>
		/// Gets the controls map electrode phi angle.
		/// </summary>
		public const int ElectrodeNumPhi = 12;

		/// <summary>
		/// Gets the controls map electrodes theta angle.
		/// </summary>
		public const int ElectrodeNumTheta = 18;

		/// <summary>
		/// Rad constant.
		/// </summary>
		public const double kDegreeToRadian = System.Math.PI / 180.0;

		/// <summary>
		/// Degree to Radian translation.
		/// </summary>
		/// <param name="value">Value to convert.</param>
		/// <returns>Radian value.</returns>
		public static double DegreeToRadian(this double value)
		{
			return value * kDegreeToRadian;
		}
	}
}
