// Stand-in for DevExpress.XtraGrid.Columns.GridColumnCollection: the columns of a view, found by field name.
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
	public class GridColumnCollection : Collection<GridColumn>
	{
		private readonly ColumnView view;

		public GridColumnCollection(ColumnView view)
		{
			this.view = view;
		}

		public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

		protected override void InsertItem(int index, GridColumn item)
		{
			base.InsertItem(index, item);
			item.View = view;
			RenumberVisible(item);
			if (item.GroupIndex >= 0)
				view.RefreshData();
		}

		/// <summary>Puts the moved column at its wanted index among the visible ones and numbers them 0..k-1.</summary>
		internal void RenumberVisible(GridColumn moved)
		{
			var visible = this.Where(c => c != moved && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList();
			if (moved.VisibleIndex >= 0)
				visible.Insert(System.Math.Min(moved.VisibleIndex, visible.Count), moved);
			for (int i = 0; i < visible.Count; i++)
				visible[i].SetVisibleIndexCore(i);
			view.GridControl?.InvalidateView();
		}
	}
}
