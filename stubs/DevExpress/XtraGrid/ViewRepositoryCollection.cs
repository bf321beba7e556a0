// Stand-in for DevExpress.XtraGrid.ViewRepositoryCollection: the views a GridControl holds.
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
	public class ViewRepositoryCollection : Collection<BaseView>
	{
		public void AddRange(BaseView[] views)
		{
			foreach (var view in views)
				Add(view);
		}
	}
}
