// Stand-in for DevExpress.XtraGrid.Views.Base.ViewFilter: the active filter of a view; a row is shown
// when it matches every filter in it. Each added filter refreshes the view's rows.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraGrid.Views.Base
{
	public class ViewFilter : Collection<ViewColumnFilterInfo>
	{
		private readonly ColumnView view;

		public ViewFilter(ColumnView view)
		{
			this.view = view;
		}

		internal Func<object, bool> CreatePredicate()
		{
			if (Count == 0)
				return null;
			var predicates = this.Select(info => info.Filter.CreatePredicate()).ToList();
			return row => predicates.All(p => p(row));
		}

		protected override void InsertItem(int index, ViewColumnFilterInfo item)
		{
			base.InsertItem(index, item);
			view.RefreshData();
		}
	}
}
