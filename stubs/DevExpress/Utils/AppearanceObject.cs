// Stand-in for DevExpress.Utils.AppearanceObject: the colours and font an element is drawn with.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
	public class AppearanceObject
	{
		public Color BackColor { get; set; } = Color.Empty;
		public Color ForeColor { get; set; } = Color.Empty;
		public Font Font { get; set; } = Control.DefaultFont;

		public Brush GetForeBrush(GraphicsCache cache)
		{
			return cache.GetSolidBrush(ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor);
		}

		public void FillRectangle(GraphicsCache cache, Rectangle bounds)
		{
			cache.Graphics.FillRectangle(cache.GetSolidBrush(BackColor.IsEmpty ? SystemColors.Control : BackColor), bounds);
		}
	}
}
