// Stand-in for DevExpress.Utils.AppearanceObject: the colours and font an element is drawn with.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public class AppearanceObject
	{
		public Color BackColor { get; set; } = Color.Empty;
		public Color ForeColor { get; set; } = Color.Empty;
		public Font Font { get; set; } = Control.DefaultFont;
	}
}
