// Stand-in for DevExpress.XtraGrid.Views.Base.ColumnViewOptionsSelection: whether a view selects several rows.
namespace DevExpress.XtraGrid.Views.Base
{
	public class ColumnViewOptionsSelection
	{
		public bool MultiSelect { get; set; }
	}
}
