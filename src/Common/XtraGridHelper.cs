/*
 * Static helpers that move through row handles of a grouped DevExpress GridView. They find data
 * rows with IsDataRow and climb to parent groups until BAD_ROW_INDEX. They find a group's first
 * and last data rows and its row count, and the data-row range under a selected row's group.
 * Public methods are marked Synchronized, so calls lock on the type and run one at a time; the
 * private recursive helpers run inside those locks. A separate helper binds an enum to a column as
 * an image combo box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.UI.Common
{
    public static class XtraGridHelper
    {
        /// <summary>
        /// GetParentRowHandle returns this value at the top of the group chain, which ends the
        /// climb in BuildHeaderRowsFromView.
        /// </summary>
        public const int BAD_ROW_INDEX = Int32.MinValue; // -2147483648

        /// <summary>
        /// Follows the first child of each group down until it reaches a data row, so it returns
        /// the first data row in display order under the group.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int GetFirstDataRowForGroup(GridView view, int groupRowInd)
        {
            if (view.IsDataRow(groupRowInd))
                return groupRowInd;
            return GetFirstDataRowForGroup(view, view.GetChildRowHandle(groupRowInd, 0));
        }

        /// <summary>
        /// Adds the data row's group ancestors to the front of the list. Because each higher parent
        /// goes to index 0, they end up outermost first, ahead of any entries already in the list.
        /// An ungrouped view or a group row adds nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void BuildHeaderRowsFromView(GridView view, int dataRowInd, List<int> headerRows)
        {
            if (view.GroupedColumns.Count == 0)
                return;
            if (!view.IsDataRow(dataRowInd))
                return;
            for (int parentInd = view.GetParentRowHandle(dataRowInd); parentInd != BAD_ROW_INDEX; parentInd = view.GetParentRowHandle(parentInd))
            {
                headerRows.Insert(0, parentInd);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static bool IsOutOfRangeRow(GridView view, int rowInd)
        {
            return !view.DataController.IsValidControllerRowHandle(rowInd);
        }

        /// <summary>
        /// Counts the group row itself plus all rows below it. A group whose children are data rows
        /// adds them directly; otherwise subgroups are counted recursively. For example, a group
        /// with two subgroups holding 3 and 4 data rows gives 1 + (1+3) + (1+4) = 10.
        /// </summary>
        private static int CalcAllRowsCountInGroup(GridView view, int rowInd)
        {
            var startInd = view.GetChildRowHandle(rowInd, 0);
            var childGroupCount = view.GetChildRowCount(rowInd);
            if (view.IsDataRow(startInd))
            {
                return childGroupCount + 1;
            }
            int count = 1;
            for (int j = 0; j < childGroupCount; j++)
            {
                count += CalcAllRowsCountInGroup(view, view.GetChildRowHandle(rowInd, j));
            }
            return count;
        }

        /// <summary>
        /// An ungrouped view always counts 1; a data row is counted through its direct parent
        /// group.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int CalcAllRowsCount(GridView view, int rowInd)
        {
            if (view.GroupedColumns.Count == 0)
                return 1;
            if (view.IsDataRow(rowInd))
                rowInd = view.GetParentRowHandle(rowInd);
            return CalcAllRowsCountInGroup(view, rowInd);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int GetGroupRow(GridView view, int rowInd)
        {
            if (view.IsGroupRow(rowInd))
                return rowInd;
            return view.GetParentRowHandle(rowInd);
        }

        /// <summary>
        /// An ungrouped view returns RowCount - 1, which is -1 when it is empty; a grouped view
        /// scans back from the end to the last data row.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int GetLastDataRowIndInGrid(GridView view)
        {
            if (view.GroupedColumns.Count == 0)
                return (view.RowCount - 1);
            var lastDataRowInd = view.RowCount - 1;
            // With no data row the search ends at -1.
            while (lastDataRowInd >= 0 && !view.IsDataRow(lastDataRowInd))
                lastDataRowInd--;
            return lastDataRowInd;
        }

        /// <summary>
        /// Проверяем, является ли группа самой глубокой
        /// в полностью развернутом состоянии.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static bool IsBottomLevelGroup(GridView view, int groupRowInd)
        {
            // A group is bottom-level when its first child is a data row, so all its children are
            // data rows.
            if (!view.IsGroupRow(groupRowInd))
                return false;
            int childRowInd = view.GetChildRowHandle(groupRowInd, 0);
            return view.IsDataRow(childRowInd);
        }

        /// <summary>
        /// Follows the last child down until it reaches a group whose children are data rows.
        /// </summary>
        private static int GetLastBottomLevelGroup(GridView view, int groupRowInd)
        {
            if (IsBottomLevelGroup(view, groupRowInd))
                return groupRowInd;

            int childCnt = view.GetChildRowCount(groupRowInd);
            return GetLastBottomLevelGroup(view, view.GetChildRowHandle(groupRowInd, childCnt - 1));
        }

        /// <summary>
        /// Replaces both values with the first and last data rows under the group of the row passed
        /// in startDataRow; the incoming endDataRow is not read. A nested group spans from its
        /// first data row to the last data row of its deepest last group.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void GetDataRowBoundsForGroupMode(GridView view, ref int startDataRow, ref int endDataRow)
        {
            var selGroupRow = GetGroupRow(view, startDataRow);
            if (IsBottomLevelGroup(view, selGroupRow))
            {
                var childCnt = view.GetChildRowCount(selGroupRow);
                startDataRow = view.GetChildRowHandle(selGroupRow, 0);
                endDataRow = view.GetChildRowHandle(selGroupRow, childCnt - 1);
            }
            else
            {
                startDataRow = GetFirstDataRowForGroup(view, selGroupRow);
                int lastDataGroupRow = GetLastBottomLevelGroup(view, selGroupRow);
                endDataRow = view.GetChildRowHandle(lastDataGroupRow, view.GetChildRowCount(lastDataGroupRow) - 1);
            }
        }

        /// <summary>
        /// Keeps an existing RepositoryItemImageComboBox editor or sets a new one, then rebuilds
        /// its items from the enum's members.
        /// </summary>
        public static void SetEnumLookupForColumn(GridColumn clmn, Type enumType)
        {
            // Create the repository item and init it with the enum members.
            if (clmn.ColumnEdit == null || !(clmn.ColumnEdit is RepositoryItemImageComboBox))
            {
                clmn.ColumnEdit = new RepositoryItemImageComboBox();
            }
            var ric = (RepositoryItemImageComboBox)(clmn.ColumnEdit);
            ric.Items.Clear();
            ric.Items.AddEnum(enumType);

            // If the repository item has an image list, its images are assigned to the items.
            // We also clear the items descriptions to prevent duplicating them
            // (grids and combos will display both the image and the item description).
            var ril = ric.SmallImages as System.Windows.Forms.ImageList;
            for (int c = 0; c < ric.Items.Count; c++)
            {
                DevExpress.XtraEditors.Controls.ImageComboBoxItem ici = ric.Items[c];
                // Item c gets image c only while the image list has that many images; later items
                // keep no image.
                if (ril != null && c < ril.Images.Count)
                    ici.ImageIndex = c;
                ici.Description = string.Empty;
            }
       }
    }
}
