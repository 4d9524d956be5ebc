using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;


namespace Norrano.ControlHelper
{
    /// <summary>
    /// Static helpers that reach named parts inside a Slider's control template; each returns null
    /// when the part is not found.
    /// </summary>
    public class SliderParser
    {
        /// <summary>
		/// Get cached slide background border from template, used to get background border information
		/// </summary>
		/// <param name="slider">Slider object</param>
		/// <returns></returns>
		public static Border GetTrackBackground(Slider slider)
		{
			// FindName only resolves after the template has been applied, so calling this before
			// the slider is loaded yields null.
			Border trackButton = slider.Template.FindName("TrackBackground", slider) as Border;
			return (trackButton != null ? trackButton : null);
		}

		/// <summary>
		/// Get slider button background from template, used to get the information of slider thumb background
		/// </summary>
		/// <param name="slider">Slider object</param>
		/// <returns></returns>
		public static Ellipse GetThumbBackground(Slider slider)
		{
			// The thumb is reached through the Track named PART_Track, so a template without that
			// name makes this return null.
			Track track = slider.Template.FindName("PART_Track", slider) as Track;
			if (track == null)
				return null;
			Thumb sliderButton = track.Thumb;
			// Assumes the Track always has a Thumb; a track with no thumb would throw here rather
			// than return null.
			Ellipse ellipse = sliderButton.Template.FindName("ThumbBackground", sliderButton) as Ellipse;
			return (ellipse != null ? ellipse : null);
		}

		/// <summary>
		/// Get DecreaseRepeatButton from template, used to get the background information of DecreaseRepeatButton
		/// </summary>
		/// <param name="slider">Slider object</param>
		/// <returns></returns>
		public static RepeatButton GetDecreaseRepeatButton(Slider slider)
		{
			Track track = slider.Template.FindName("PART_Track", slider) as Track;
			return (track != null ? track.DecreaseRepeatButton : null);
		}

		/// <summary>
		/// Get IncreaseRepeatButton from template, used to get the background information of IncreaseRepeatButton
		/// </summary>
		/// <param name="slider">Slider object</param>
		/// <returns></returns>
		public static RepeatButton GetIncreaseRepeatButton(Slider slider)
		{
			Track track = slider.Template.FindName("PART_Track", slider) as Track;
			return (track != null ? track.IncreaseRepeatButton : null);
		}

		/// <summary>
		/// Get thumb from template
		/// </summary>
		/// <param name="slider">Slider object</param>
		/// <returns></returns>
		public static Thumb GetThumb(Slider slider)
		{
			Track track = slider.Template.FindName("PART_Track", slider) as Track;
			return (track != null ? track.Thumb : null);
		}

		/// <summary>
		/// Get right animation color, there are four system colors 
		/// if user change the system color scheme and recall the function, 
		/// this function will return corresponding color.
		/// </summary>
		/// <returns></returns>
		public static Color GetNormalColor()
        {

            Color AnimationColor;
            // Blue is the starting value, so it stays the result if GetColor leaves the accent
            // unchanged.
            Norrano.SkinColor.GuiAccentColors AccentColor = Norrano.SkinColor.GuiAccentColors.Blue;

            Norrano.SkinColor.GuiSkinInfo skinInfo = new Norrano.SkinColor.GuiSkinInfo();
            skinInfo.GetColor(out AccentColor);

            switch (AccentColor)
            {
                case Norrano.SkinColor.GuiAccentColors.Red:
                    AnimationColor = Color.FromArgb(255, 255, 0, 0);
                    break;
                case Norrano.SkinColor.GuiAccentColors.Green:
                    AnimationColor = Color.FromArgb(255, 0, 200, 0);
                    break;
                case Norrano.SkinColor.GuiAccentColors.Orange:
                    AnimationColor = Color.FromArgb(255, 255, 100, 0);
                    break;
                case Norrano.SkinColor.GuiAccentColors.Blue:
                // Any accent not listed falls through to the same blue as Blue, so a new accent
                // value never leaves the colour unset.
                default:
                    AnimationColor = Color.FromArgb(255, 0, 110, 255);
                    break;
            }

            return AnimationColor;
        }

		/// <summary>
		/// Get alternative animation color.
		/// </summary>
		/// <returns></returns>
		public static Color GetAlterColor()
		{
			Color Color_Alter;
			// Fixed colour that does not follow the skin accent, unlike GetNormalColor.
			Color_Alter = Color.FromArgb(255, 255, 158, 0);
			return Color_Alter;
		}
    }
}
