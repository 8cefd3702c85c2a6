/*
 * Edge coloring choices; NoEdge is 0 and the others count up from SystemColor at 1.
 */
namespace System.Drawing.PieChart
{
	public enum EdgeColorType
	{
		NoEdge,
		SystemColor = 1,
		SurfaceColor,
		DarkerThanSurface,
		DarkerDarkerThanSurface,
		LighterThanSurface,
		LighterLighterThanSurface,
		Contrast,
		EnhancedContrast,
		FullContrast
	}
}
