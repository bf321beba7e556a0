// Stand-in for DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo: what lies under a point of a grid view.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public class GridHitInfo
	{
		public GridHitInfo(Point hitPoint, bool inColumnPanel, int rowHandle)
		{
			HitPoint = hitPoint;
			InColumnPanel = inColumnPanel;
			RowHandle = rowHandle;
		}

		public Point HitPoint { get; }

		public bool InColumnPanel { get; }

		public int RowHandle { get; }

		/// <summary>True over a data row or a group row.</summary>
		public bool InRow => RowHandle != GridControl.InvalidRowHandle;
	}
}
