// Stand-in for DevExpress's DevExpress.XtraPrinting.BrickGraphics: puts bricks on the current page of a
// printing system, shifted by the offset of the link being drawn.
using System.Drawing;

namespace DevExpress.XtraPrinting
{
	public class BrickGraphics
	{
		private readonly PrintingSystem printingSystem;

		internal BrickGraphics(PrintingSystem printingSystem)
		{
			this.printingSystem = printingSystem;
		}

		internal PointF Offset { get; set; }

		/// <summary>The page size inside the margins, in hundredths of an inch.</summary>
		public SizeF ClientPageSize => printingSystem.ClientPageSize;

		public void DrawBrick(TextBrick brick)
		{
			var r = brick.Rect;
			brick.Rect = new RectangleF(r.X + Offset.X, r.Y + Offset.Y, r.Width, r.Height);
			printingSystem.AddBrick(brick);
		}
	}
}
