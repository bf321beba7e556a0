// Stand-in for DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs: the point of a right click in a grid view.
using System;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(GridHitInfo hitInfo)
		{
			HitInfo = hitInfo;
		}

		public GridHitInfo HitInfo { get; }
	}
}
