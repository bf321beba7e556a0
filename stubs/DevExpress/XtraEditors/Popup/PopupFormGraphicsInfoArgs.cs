// Stand-in for DevExpress.XtraEditors.Popup.PopupFormGraphicsInfoArgs: what a popup painter draws with.
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupFormGraphicsInfoArgs
	{
		public PopupFormGraphicsInfoArgs(PopupBaseFormViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
		{
			ViewInfo = viewInfo;
			Cache = cache;
			Bounds = bounds;
		}

		public PopupBaseFormViewInfo ViewInfo { get; }

		public GraphicsCache Cache { get; }

		public Graphics Graphics
		{
			get { return Cache.Graphics; }
		}

		public Rectangle Bounds { get; }
	}
}
