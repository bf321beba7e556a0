// Stand-in for DevExpress.XtraGrid.Views.Base.ColumnView: a view of rows and columns over the grid's
// data source: grouping, active filter, row handles, focused row and selection.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
	public abstract partial class ColumnView : BaseView
	{
		private readonly List<int> selectedRows = new List<int>();
		private int focusedRowHandle = GridControl.InvalidRowHandle;

		protected ColumnView()
		{
			Columns = new GridColumnCollection(this);
			ActiveFilter = new ViewFilter(this);
		}

		public GridColumnCollection Columns { get; }

		public ViewFilter ActiveFilter { get; }

		public ColumnViewOptionsSelection OptionsSelection { get; } = new ColumnViewOptionsSelection();

		public object DataSource => GridControl?.DataSource;

		public ReadOnlyCollection<GridColumn> GroupedColumns =>
			Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList().AsReadOnly();

		public ReadOnlyCollection<GridColumn> VisibleColumns =>
			Columns.Where(c => c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList().AsReadOnly();

		/// <summary>The number of rows shown: group rows and the data rows of expanded groups.</summary>
		public int RowCount => DataController.VisibleCount;

		public override void RefreshData()
		{
			var list = DataSource as IList ?? (DataSource as IListSource)?.GetList();
			if (list != null && Columns.Count == 0)
				PopulateColumns(list);
			DataController.Build(list, GroupedColumns.Select(c => c.FieldName).ToList(), ActiveFilter.CreatePredicate());
			FocusedRowHandle = GetVisibleRowHandle(0);
		}

		private void PopulateColumns(IList list)
		{
			foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(list))
				Columns.Add(new GridColumn { Name = "col" + property.Name, FieldName = property.Name, Caption = property.DisplayName, Visible = true });
		}

		public bool IsDataRow(int rowHandle) => DataController.IsDataRow(rowHandle);

		public object GetRow(int rowHandle) => DataController.GetRow(rowHandle);

		/// <summary>The row handle of the item at the given data source index; InvalidRowHandle when the view does not show it.</summary>
		public int GetRowHandle(int dataSourceIndex) => DataController.GetControllerRow(dataSourceIndex);

		public int GetDataSourceRowIndex(int rowHandle) => DataController.GetListSourceRowIndex(rowHandle);

		public int GetVisibleRowHandle(int visibleIndex) => DataController.GetVisibleRowHandle(visibleIndex);

		public int GetVisibleIndex(int rowHandle) => DataController.GetVisibleIndex(rowHandle);

		/// <summary>Focusing a row makes it the only selected one.</summary>
		public int FocusedRowHandle
		{
			get { return focusedRowHandle; }
			set
			{
				focusedRowHandle = DataController.IsValidControllerRowHandle(value) ? value : GridControl.InvalidRowHandle;
				selectedRows.Clear();
				if (focusedRowHandle != GridControl.InvalidRowHandle)
					selectedRows.Add(focusedRowHandle);
				GridControl?.InvalidateView();
			}
		}

		public object GetFocusedRow() => GetRow(FocusedRowHandle);

		/// <summary>Selects the shown rows from one handle to the other, both included; without MultiSelect it focuses the end row.</summary>
		public void SelectRange(int startRowHandle, int endRowHandle)
		{
			if (!OptionsSelection.MultiSelect)
			{
				FocusedRowHandle = endRowHandle;
				return;
			}
			int start = GetVisibleIndex(startRowHandle), end = GetVisibleIndex(endRowHandle);
			if (start < 0 || end < 0)
				return;
			var selected = new HashSet<int>(selectedRows);
			for (int i = System.Math.Min(start, end); i <= System.Math.Max(start, end); i++)
				if (selected.Add(GetVisibleRowHandle(i)))
					selectedRows.Add(GetVisibleRowHandle(i));
			GridControl?.InvalidateView();
		}

		public void ClearSelection()
		{
			selectedRows.Clear();
			GridControl?.InvalidateView();
		}

		/// <summary>The selected row handles in the order they were selected; null when none is.</summary>
		public int[] GetSelectedRows()
		{
			return selectedRows.Count == 0 ? null : selectedRows.ToArray();
		}

		internal bool IsRowSelected(int rowHandle) => selectedRows.Contains(rowHandle);
	}
}
