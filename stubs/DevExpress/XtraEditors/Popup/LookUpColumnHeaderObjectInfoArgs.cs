// Stand-in for DevExpress.XtraEditors.Popup.LookUpColumnHeaderObjectInfoArgs: where a lookup popup column lies.
using System.Drawing;

namespace DevExpress.XtraEditors.Popup
{
	public class LookUpColumnHeaderObjectInfoArgs
	{
		internal LookUpColumnHeaderObjectInfoArgs(Rectangle bounds, StringAlignment alignment)
		{
			Bounds = bounds;
			Alignment = alignment;
		}

		public Rectangle Bounds { get; }

		public StringAlignment Alignment { get; }
	}
}
