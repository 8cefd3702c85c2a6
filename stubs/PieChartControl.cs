// Stand-in for the outside pie chart control that SQL Remote Report's Reports window uses
// (System.Drawing.PieChart.PieChartControl), which no package registry serves. Written from
// Reports' calls only: a UserControl that draws the slices of Values in proportion, each pulled
// out by its displacement, with a rim of SliceRelativeHeight, edges per EdgeColorType, a shadow per
// ShadowStyle, and the tooltip of the slice under the mouse.
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System.Drawing.PieChart
{
	public class PieChartControl : UserControl
	{
		static readonly Color[] palette = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.Crimson, Color.Gold, Color.MediumPurple, Color.Sienna, Color.HotPink, Color.Gray, Color.Teal };
		decimal[] values;
		GraphicsPath[] slices = new GraphicsPath[0];
		ToolTip toolTip = new ToolTip();
		int shownTip = -1;

		public Color[] Colors;
		public string[] ToolTips { get; set; }
		public float[] SliceRelativeDisplacements;
		public float SliceRelativeHeight;
		public float InitialAngle;
		public EdgeColorType EdgeColorType;
		public float EdgeLineWidth = 1f;
		public ShadowStyle ShadowStyle;
		public bool FitChart;
		public float LeftMargin, TopMargin, RightMargin, BottomMargin;

		public PieChartControl()
		{
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		public decimal[] Values
		{
			get { return values; }
			set { values = value; Invalidate(); }
		}

		Color SliceColor(int i)
		{
			return Colors != null && i < Colors.Length ? Colors[i] : palette[i % palette.Length];
		}

		Color EdgeColor(Color surface)
		{
			float light = surface.GetBrightness();
			switch (EdgeColorType)
			{
				case EdgeColorType.SystemColor: return SystemColors.WindowText;
				case EdgeColorType.SurfaceColor: return surface;
				case EdgeColorType.DarkerThanSurface: return ColorUtil.CreateColorWithCorrectedLightness(surface, -ColorUtil.BrightnessEnhancementFactor1);
				case EdgeColorType.DarkerDarkerThanSurface: return ColorUtil.CreateColorWithCorrectedLightness(surface, -ColorUtil.BrightnessEnhancementFactor2);
				case EdgeColorType.LighterThanSurface: return ColorUtil.CreateColorWithCorrectedLightness(surface, ColorUtil.BrightnessEnhancementFactor1);
				case EdgeColorType.LighterLighterThanSurface: return ColorUtil.CreateColorWithCorrectedLightness(surface, ColorUtil.BrightnessEnhancementFactor2);
				case EdgeColorType.Contrast: return ColorUtil.CreateColorWithCorrectedLightness(surface, light > 0.5f ? -ColorUtil.BrightnessEnhancementFactor1 : ColorUtil.BrightnessEnhancementFactor1);
				case EdgeColorType.EnhancedContrast: return ColorUtil.CreateColorWithCorrectedLightness(surface, light > 0.5f ? -ColorUtil.BrightnessEnhancementFactor2 : ColorUtil.BrightnessEnhancementFactor2);
				case EdgeColorType.FullContrast: return light > 0.5f ? Color.Black : Color.White;
			}
			return Color.Empty;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			decimal total = 0;
			if (values != null) foreach (decimal v in values) total += v;
			if (total <= 0) { slices = new GraphicsPath[0]; return; }

			// The top of the pie is an ellipse; pulled-out slices and the rim must fit the area too.
			float displacement = 0;
			if (SliceRelativeDisplacements != null) foreach (float d in SliceRelativeDisplacements) displacement = Math.Max(displacement, d);
			RectangleF area = new RectangleF(LeftMargin, TopMargin, Width - LeftMargin - RightMargin, Height - TopMargin - BottomMargin);
			float width = area.Width / (1 + displacement);
			float height = FitChart ? area.Height / (1 + displacement + SliceRelativeHeight) : width / 2;
			if (!FitChart) width = Math.Min(width, area.Height / (1 + displacement + SliceRelativeHeight) * 2);
			height = Math.Min(height, area.Height);
			float rim = SliceRelativeHeight * height;
			RectangleF pie = new RectangleF(area.Left + (area.Width - width) / 2, area.Top + (area.Height - height - rim) / 2, width, height);
			if (width <= 0 || height <= 0) return;
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			if (ShadowStyle != ShadowStyle.NoShadow)
			{
				RectangleF shadow = new RectangleF(pie.X + 4, pie.Y + rim + 4, pie.Width, pie.Height);
				if (ShadowStyle == ShadowStyle.UniformShadow)
				{
					using (Brush b = new SolidBrush(Color.FromArgb(60, Color.Black))) e.Graphics.FillEllipse(b, shadow);
				}
				else
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddEllipse(shadow);
						using (PathGradientBrush b = new PathGradientBrush(path))
						{
							b.CenterColor = Color.FromArgb(100, Color.Black);
							b.SurroundColors = new Color[] { Color.FromArgb(0, Color.Black) };
							e.Graphics.FillPath(b, path);
						}
					}
				}
			}

			slices = new GraphicsPath[values.Length];
			float angle = InitialAngle;
			for (int i = 0; i < values.Length; i++)
			{
				float sweep = (float)(values[i] / total * 360);
				float d = SliceRelativeDisplacements != null && i < SliceRelativeDisplacements.Length ? SliceRelativeDisplacements[i] : 0;
				double middle = (angle + sweep / 2) * Math.PI / 180;
				RectangleF top = pie;
				top.Offset((float)Math.Cos(middle) * d * width / 2, (float)Math.Sin(middle) * d * height / 2);
				Color surface = SliceColor(i);
				using (Brush side = new SolidBrush(ColorUtil.CreateColorWithCorrectedLightness(surface, -ColorUtil.BrightnessEnhancementFactor1)))
				{
					for (int k = (int)rim; k > 0; k--)
					{
						RectangleF below = top;
						below.Offset(0, k);
						e.Graphics.FillPie(side, below.X, below.Y, below.Width, below.Height, angle, sweep);
					}
				}
				using (Brush b = new SolidBrush(surface)) e.Graphics.FillPie(b, top.X, top.Y, top.Width, top.Height, angle, sweep);
				if (EdgeColorType != EdgeColorType.NoEdge)
				{
					using (Pen p = new Pen(EdgeColor(surface), EdgeLineWidth)) e.Graphics.DrawPie(p, top.X, top.Y, top.Width, top.Height, angle, sweep);
				}
				slices[i] = new GraphicsPath();
				if (sweep > 0) slices[i].AddPie(top.X, top.Y, top.Width, top.Height, angle, sweep);
				angle += sweep;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int found = -1;
			for (int i = 0; i < slices.Length; i++)
			{
				if (slices[i].IsVisible(e.X, e.Y)) found = i;
			}
			if (found == shownTip) return;
			shownTip = found;
			toolTip.SetToolTip(this, found >= 0 && ToolTips != null && found < ToolTips.Length ? ToolTips[found] : null);
		}
	}
}
