// Stand-in for DevExpress.XtraGrid.Views.Base.BaseView: a view shown by a GridControl, with the data
// controller that holds its rows.
using System.ComponentModel;
using DevExpress.Data;

namespace DevExpress.XtraGrid.Views.Base
{
	public abstract partial class BaseView : Component, ISupportInitialize
	{
		private GridControl gridControl;

		public GridControl GridControl
		{
			get { return gridControl; }
			set
			{
				gridControl = value;
				RefreshData();
			}
		}

		public string Name { get; set; } = string.Empty;

		public DataController DataController { get; } = new DataController();

		/// <summary>Rebuilds the rows from the grid's data source.</summary>
		public abstract void RefreshData();

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			RefreshData();
		}
	}
}
