// Stand-in for DevExpress's DevExpress.XtraPrinting.TextBrick: a text cell of a printing document; the export
// writes it to the sheet cell at its position, its value or its text per the text export mode.
using System.Drawing;

namespace DevExpress.XtraPrinting
{
	public class TextBrick
	{
		public RectangleF Rect { get; set; }

		public string Text { get; set; }

		/// <summary>The value behind the text, written when values are exported.</summary>
		public object TextValue { get; set; }

		public Font Font { get; set; }

		public Color BackColor { get; set; }

		public BorderSide Sides { get; set; } = BorderSide.All;
	}
}
