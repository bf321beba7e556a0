// Stand-in for DevExpress.XtraGrid.Views.Base.ViewColumnFilterInfo: a column filter kept in a view's active filter.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
	public class ViewColumnFilterInfo
	{
		public ViewColumnFilterInfo(GridColumn column, ColumnFilterInfo filter)
		{
			Column = column;
			Filter = filter;
		}

		public GridColumn Column { get; }

		public ColumnFilterInfo Filter { get; }
	}
}
