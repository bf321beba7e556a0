// Stand-in for DevExpress.Data.DataController: the row model behind a grid view. Data rows of the
// bound list that pass the filter, sorted by the grouped fields, get handles 0..n-1; group rows get
// handles -1, -2, ... in visible (depth-first) order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.Data
{
	public class DataController
	{
		public const int InvalidRow = int.MinValue;

		private static readonly IComparer<object> ValueComparer = Comparer<object>.Create((a, b) => Comparer.Default.Compare(a, b));

		private readonly List<int> rows = new List<int>();
		private readonly List<GroupRowInfo> topGroups = new List<GroupRowInfo>();
		private readonly List<int> visibleRows = new List<int>();
		private GroupRowInfo[] rowGroups = new GroupRowInfo[0];
		private int[] listRows = new int[0];

		public IList ListSource { get; private set; }

		public GroupRowInfoCollection GroupInfo { get; } = new GroupRowInfoCollection();

		internal int RowCount => rows.Count;

		internal int VisibleCount => visibleRows.Count;

		internal static object GetRowValue(object row, string fieldName)
		{
			return row == null ? null : TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
		}

		/// <summary>Recomputes the rows from the list, the grouped fields (outer first) and the filter; groups start collapsed.</summary>
		internal void Build(IList source, IList<string> groupFields, Func<object, bool> filter)
		{
			ListSource = source;
			rows.Clear();
			GroupInfo.Clear();
			topGroups.Clear();
			GroupInfo.LevelCount = groupFields.Count;
			if (source != null)
			{
				// Rows are ordered only by the grouped fields; DevExpress also sorts them by the
				// view's sorted columns.
				var indices = Enumerable.Range(0, source.Count).Where(i => filter == null || filter(source[i]));
				foreach (var field in groupFields)
				{
					var f = field;
					indices = indices is IOrderedEnumerable<int> ordered
						? ordered.ThenBy(i => GetRowValue(source[i], f), ValueComparer)
						: indices.OrderBy(i => GetRowValue(source[i], f), ValueComparer);
				}
				rows.AddRange(indices);
			}
			listRows = Enumerable.Repeat(InvalidRow, source?.Count ?? 0).ToArray();
			for (int r = 0; r < rows.Count; r++)
				listRows[rows[r]] = r;
			rowGroups = new GroupRowInfo[rows.Count];
			if (groupFields.Count > 0)
				BuildGroups(null, 0, 0, rows.Count, groupFields, topGroups);
			UpdateVisibleRows();
		}

		private void BuildGroups(GroupRowInfo parent, int level, int start, int end, IList<string> fields, List<GroupRowInfo> target)
		{
			for (int i = start; i < end;)
			{
				var value = GetRowValue(ListSource[rows[i]], fields[level]);
				int j = i + 1;
				while (j < end && ValueComparer.Compare(GetRowValue(ListSource[rows[j]], fields[level]), value) == 0)
					j++;
				var group = new GroupRowInfo(parent, level, value) { ChildControllerRow = i, ChildControllerRowCount = j - i };
				GroupInfo.Add(group);
				group.Handle = -GroupInfo.Count;
				target.Add(group);
				if (level + 1 < fields.Count)
					BuildGroups(group, level + 1, i, j, fields, group.ChildGroups);
				else
					for (int r = i; r < j; r++)
						rowGroups[r] = group;
				i = j;
			}
		}

		internal void UpdateVisibleRows()
		{
			visibleRows.Clear();
			if (GroupInfo.LevelCount == 0)
				visibleRows.AddRange(Enumerable.Range(0, rows.Count));
			else
				AddVisibleRows(topGroups);
		}

		private void AddVisibleRows(List<GroupRowInfo> groups)
		{
			foreach (var group in groups)
			{
				visibleRows.Add(group.Handle);
				if (!group.Expanded)
					continue;
				if (GroupInfo.IsLastLevel(group))
					visibleRows.AddRange(Enumerable.Range(group.ChildControllerRow, group.ChildControllerRowCount));
				else
					AddVisibleRows(group.ChildGroups);
			}
		}

		internal GroupRowInfo GetGroup(int rowHandle)
		{
			return rowHandle < 0 && rowHandle >= -GroupInfo.Count ? GroupInfo[-rowHandle - 1] : null;
		}

		internal bool IsDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;

		public bool IsValidControllerRowHandle(int controllerRow)
		{
			return IsDataRow(controllerRow) || GetGroup(controllerRow) != null;
		}

		internal object GetRow(int rowHandle) => IsDataRow(rowHandle) ? ListSource[rows[rowHandle]] : null;

		internal int GetListSourceRowIndex(int rowHandle) => IsDataRow(rowHandle) ? rows[rowHandle] : InvalidRow;

		internal int GetControllerRow(int listSourceRow)
		{
			return listSourceRow >= 0 && listSourceRow < listRows.Length ? listRows[listSourceRow] : InvalidRow;
		}

		internal int GetParentRowHandle(int rowHandle)
		{
			var parent = IsDataRow(rowHandle) ? rowGroups[rowHandle] : GetGroup(rowHandle)?.ParentGroup;
			return parent?.Handle ?? InvalidRow;
		}

		internal int GetChildRowCount(int rowHandle)
		{
			var group = GetGroup(rowHandle);
			if (group == null)
				return 0;
			return GroupInfo.IsLastLevel(group) ? group.ChildControllerRowCount : group.ChildGroups.Count;
		}

		internal int GetChildRowHandle(int rowHandle, int childIndex)
		{
			var group = GetGroup(rowHandle);
			if (group == null || childIndex < 0 || childIndex >= GetChildRowCount(rowHandle))
				return InvalidRow;
			return GroupInfo.IsLastLevel(group) ? group.ChildControllerRow + childIndex : group.ChildGroups[childIndex].Handle;
		}

		internal int GetVisibleRowHandle(int visibleIndex)
		{
			return visibleIndex >= 0 && visibleIndex < visibleRows.Count ? visibleRows[visibleIndex] : InvalidRow;
		}

		internal int GetVisibleIndex(int rowHandle) => visibleRows.IndexOf(rowHandle);

		internal void SetExpanded(Func<GroupRowInfo, bool> expanded)
		{
			foreach (var group in GroupInfo)
				group.Expanded = expanded(group);
			UpdateVisibleRows();
		}
	}
}
