// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Grid.GridOptionsView: how a grid view shows its columns.
namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridOptionsView
	{
		public bool ColumnAutoWidth { get; set; } = true;
	}
}
