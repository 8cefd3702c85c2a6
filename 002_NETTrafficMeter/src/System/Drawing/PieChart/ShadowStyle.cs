/*
 * Three shadow choices, numbered 0 to 2 from NoShadow.
 */
namespace System.Drawing.PieChart
{
	public enum ShadowStyle
	{
		NoShadow,
		UniformShadow,
		GradualShadow
	}
}
