/*
 * Maps a WPF Color to a contrasting annotation color, returned as an OxyColor or as another WPF
 * Color, by comparing it with a few fixed values. A color must equal a listed value exactly to
 * match, and anything unmatched gets the DodgerBlue value.
 */
using OxyColor = OxyPlot.OxyColor;
using Color = System.Windows.Media.Color;

namespace Norrano.SolroDor
{
    /// <summary>
    /// This class is used to convert between System.Windows.Media.Color and OxyPlot.OxyColor types.
    /// </summary>
    public static class PointAnnotationColorConverter
    {
        /// <summary>
        /// Red, firebrick, lime and light sky blue map to DodgerBlue, while DodgerBlue, blue,
        /// orange-red and chocolate map to red. The generator palette's yellow (255,238,0) and
        /// orange (255,99,0) match none of these, so they get the DodgerBlue default.
        /// </summary>
        public static OxyColor To(Color sourceColor)
        {

            Color RED = Color.FromArgb(255, 255, 0, 0);
            Color FIREBRICK = Color.FromArgb(255, 255, 32, 0);
            Color LIME = Color.FromArgb(255, 0, 200, 0);
            Color LIGHTSKYBLUE = Color.FromArgb(255, 135, 206, 235);
            Color DODGERBLUE = Color.FromArgb(255, 0, 110, 255);
            Color BLUE = Color.FromArgb(255, 0, 94, 255);
            Color ORANGERED = Color.FromArgb(255, 255, 100, 0);
            Color CHOCOLATE = Color.FromArgb(255, 255, 116, 0);

            OxyColor retValue = OxyColor.FromArgb(DODGERBLUE.A, DODGERBLUE.R, DODGERBLUE.G, DODGERBLUE.B);

            if (Color.Equals(sourceColor, RED) || Color.Equals(sourceColor, FIREBRICK)
            || Color.Equals(sourceColor, LIME) || Color.Equals(sourceColor, LIGHTSKYBLUE)
            )
            {

                retValue = OxyColor.FromArgb(DODGERBLUE.A, DODGERBLUE.R, DODGERBLUE.G, DODGERBLUE.B);

            }
            else if (Color.Equals(sourceColor, DODGERBLUE) || Color.Equals(sourceColor, BLUE)
                || Color.Equals(sourceColor, ORANGERED) || Color.Equals(sourceColor, CHOCOLATE))
            {

                retValue = OxyColor.FromArgb(RED.A, RED.R, RED.G, RED.B);

            }

            return retValue;

        }

        /// <summary>
        /// Shorter list than To: red and lime give DodgerBlue, DodgerBlue and orange-red give red,
        /// and every other color, firebrick and blue included, gives DodgerBlue.
        /// </summary>
        public static Color ToColor(Color sourceColor)
        {

            Color RED = Color.FromArgb(255, 255, 0, 0);
            Color LIME = Color.FromArgb(255, 0, 200, 0);
            Color DODGERBLUE = Color.FromArgb(255, 0, 110, 255);
            Color ORANGERED = Color.FromArgb(255, 255, 100, 0);

            Color retValue = DODGERBLUE;

            if (Color.Equals(sourceColor, RED) || Color.Equals(sourceColor, LIME))
            {

                retValue = DODGERBLUE;

            }
            else if (Color.Equals(sourceColor, DODGERBLUE) || Color.Equals(sourceColor, ORANGERED))
            {

                retValue = RED;

            }

            return retValue;

        }


    }
}
