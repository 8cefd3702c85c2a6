using System.Drawing;

namespace System.Drawing.PieChart
{
    public struct ColorUtil
    {
        public static readonly float BrightnessEnhancementFactor1 = 0.3f;
        public static readonly float BrightnessEnhancementFactor2 = 0.5f;

        /// <summary>
        /// Negative factors scale toward black and positive ones move toward white, and the result
        /// is always opaque. Factors outside -1..1 push components out of 0-255, which
        /// Color.FromArgb rejects.
        /// </summary>
        public static Color CreateColorWithCorrectedLightness(Color color, float correctionFactor)
        {
            // A correction factor with value 0 means it doesn't have any effect on the pure color.
            if (correctionFactor == 0)
                return color;

            // Cast the values to floats
            float r = (float)color.R;
            float g = (float)color.G;
            float b = (float)color.B;

            if (correctionFactor < 0) // make color darker
            {
                // A factor of -0.3 becomes a scale of 0.7.
                correctionFactor = 1f + correctionFactor;
                r *= correctionFactor;
                g *= correctionFactor;
                b *= correctionFactor;
            }
            else // make color lighter
            {
                // For example, r = 100 with factor 0.5 gives 155 * 0.5 + 100 = 177.5, which is
                // truncated to 177.
                r = (255 - r) * correctionFactor + r;
                g = (255 - g) * correctionFactor + g;
                b = (255 - b) * correctionFactor + b;
            }

            // Cast the values back to int
            return Color.FromArgb((int)r, (int)g, (int)b);
        }
    }
}
