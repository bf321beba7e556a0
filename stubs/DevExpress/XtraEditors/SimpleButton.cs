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
			get { return GetPreferredSize(Size.Empty); }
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
