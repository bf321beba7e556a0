// Stand-in for DevExpress.XtraGrid.Columns.GridColumn: a column of a grid view bound to a field of the rows.
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
	public partial class GridColumn
	{
		private int visibleIndex = -1;
		private int groupIndex = -1;

		public ColumnView View { get; internal set; }

		public string Name { get; set; } = string.Empty;

		public string FieldName { get; set; } = string.Empty;

		public string Caption { get; set; } = string.Empty;

		public object Tag { get; set; }

		public int Width { get; set; } = 75;

		public RepositoryItem ColumnEdit { get; set; }

		public bool Visible
		{
			get { return visibleIndex >= 0; }
			set
			{
				if (value != Visible)
					VisibleIndex = value ? int.MaxValue : -1;
			}
		}

		/// <summary>Position among the visible columns, -1 when hidden; setting it moves the column there.</summary>
		public int VisibleIndex
		{
			get { return visibleIndex; }
			set
			{
				visibleIndex = value < 0 ? -1 : value;
				View?.Columns.RenumberVisible(this);
			}
		}

		internal void SetVisibleIndexCore(int value) => visibleIndex = value;

		/// <summary>The grouping level of the column, -1 when the view is not grouped by it.</summary>
		public int GroupIndex
		{
			get { return groupIndex; }
			set
			{
				groupIndex = value < 0 ? -1 : value;
				View?.RefreshData();
			}
		}

		internal string GetTextCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
	}
}
