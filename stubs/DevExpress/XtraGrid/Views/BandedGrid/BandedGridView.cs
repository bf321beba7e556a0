// Stand-in for DevExpress.XtraGrid.Views.BandedGrid.BandedGridView: a grid view whose columns sit in
// bands; here it shows and groups rows as a grid view does.
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
	public class BandedGridView : GridView
	{
		public BandedGridView(GridControl ownerGrid) : base(ownerGrid)
		{
		}
	}
}
