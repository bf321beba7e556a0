// Stand-in for DevExpress.XtraEditors.SimpleButton: a plain Windows Forms button.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public enum ImageLocation
	{
		Default,
		MiddleRight
	}

	public class SimpleButton : Button
	{
		private ImageLocation imageLocation;

		/// <summary>The size the button needs for its caption (and image).</summary>
		public Size MinSize
		{
			get
			{
				// Mono's GetPreferredSize of a button that does not size itself is its current size.
				var text = TextRenderer.MeasureText(Text, Font);
				var image = Image?.Size ?? Size.Empty;
				return new Size(text.Width + image.Width + Padding.Horizontal + 16, System.Math.Max(text.Height, image.Height) + Padding.Vertical + 10);
			}
		}

		public ImageLocation ImageLocation
		{
			get { return imageLocation; }
			set
			{
				imageLocation = value;
				ImageAlign = value == ImageLocation.MiddleRight ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
				TextImageRelation = value == ImageLocation.MiddleRight ? TextImageRelation.TextBeforeImage : TextImageRelation.Overlay;
			}
		}
	}
}
