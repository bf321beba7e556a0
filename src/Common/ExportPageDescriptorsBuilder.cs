/*
 * Splits the rows of a grid view into pages that each fit 65000 Excel rows and records them as
 * ExportPageDescriptor ranges. BuildDescriptors picks one of three cases: a single page when the
 * rows fit, fixed chunks when nothing is grouped, or chunks that also count the group header rows
 * each page repeats. The export form later selects each range with SelectRows and writes it to its
 * own file.
 */
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// A page holds its first and last row handle, both inclusive, plus the group row handles that
    /// serve as its headers.
    /// </summary>
    internal sealed class ExportPageDescriptor
    {
        private readonly List<int> headerRows = new List<int>();

        public List<int> HeaderRows => headerRows;

        public int FirstRow
        {
            get; set;
        }

        public int EndRow
        {
            get; set;
        }

        internal void SelectRows(GridView view)
        {
            view.SelectRange(FirstRow, EndRow);
        }
    }

    internal sealed class ExportPageDescriptorsBuilder
    {
        /// <summary>
        /// The row limit per page; group header rows count toward it too.
        /// </summary>
        private const int MAX_EXCEL_ROWS = 65000;

        private static void BuildHeaderRowsFromPrevDescriptor(ExportPageDescriptor prevDescriptor,
                                                              ExportPageDescriptor curDescriptor)
        {
            foreach (var prevHeaderRowInd in prevDescriptor.HeaderRows)
                curDescriptor.HeaderRows.Add(prevHeaderRowInd);
        }

        /// <summary>
        /// Extends the page one row at a time, counting rows as the sheet will hold them. The count
        /// starts at groupsCount headers plus the first data row, adds one per row, and adds
        /// groupsCount more whenever the parent group changes. With 2 groups it starts at 3; a row
        /// in the same group makes 4, and a row in a new group makes 7. The walk stops at the
        /// limit, at the end of the view or at stopRowInd, and returns the last handle included.
        /// </summary>
        private static int DefineLastIndex(GridView view, int firstInd, int stopRowInd, LastLevelGroupRowsInfoCache groupRowsCache)
        {
            var expLastInd = firstInd;
            var groupsCount = view.GroupedColumns.Count;
            var prevGroupRowHandle = view.GetParentRowHandle(firstInd);
            var newRowsCount = groupsCount + 1; // Группы + строка данных
            while (newRowsCount < MAX_EXCEL_ROWS && !XtraGridHelper.IsOutOfRangeRow(view, expLastInd + 1) && expLastInd < stopRowInd)
            {
                expLastInd++;
                newRowsCount++;
                var curGroupRowHandle = groupRowsCache.GetParentRowHandle(expLastInd);
                if (curGroupRowHandle != prevGroupRowHandle)
                {
                    prevGroupRowHandle = curGroupRowHandle;
                    newRowsCount += groupsCount;
                }
            }

            return expLastInd;
        }

        /// <summary>
        /// With SelectedOnly the page is the helper's data bounds around curIndex; otherwise it
        /// spans curIndex to rowsToExport - 1.
        /// </summary>
        private static void BuildDescriptorsForSimpleMode(GridView view, ExportParams exportParams, 
                                                          ICollection<ExportPageDescriptor> descriptors, 
                                                          int curIndex, int rowsToExport)
        {
            // Достаточно одного листа
            var descr = new ExportPageDescriptor();
            if ((exportParams.Modes & ExportModes.SelectedOnly) == ExportModes.SelectedOnly)
            {
                // Выгружаем только выбранное
                int firstRowInd = curIndex;
                int lastRowInd = curIndex;
                XtraGridHelper.GetDataRowBoundsForGroupMode(view, ref firstRowInd, ref lastRowInd);
                descr.FirstRow = firstRowInd;
                descr.EndRow = lastRowInd;
            }
            else
            {
                descr.FirstRow = curIndex;
                descr.EndRow = rowsToExport - 1;
            }
            descriptors.Add(descr);
        }

        /// <summary>
        /// Fixed chunks: 140000 rows from 0 give 0..64999, 65000..129999 and 130000..139999.
        /// </summary>
        private static void BuildDescriptorsForFlatPagingMode(ICollection<ExportPageDescriptor> descriptors, 
                                                              int curIndex, int viewRowCount)
        {
            while (curIndex < viewRowCount)
            {
                var newDescr = new ExportPageDescriptor
                {
                    FirstRow = curIndex,
                    EndRow = System.Math.Min(curIndex + MAX_EXCEL_ROWS - 1, viewRowCount - 1)
                };

                curIndex = newDescr.EndRow + 1;
                descriptors.Add(newDescr);
            }
        }

        /// <summary>
        /// A page that starts at a data row whose parent is already among the previous page's
        /// headers reuses those headers and continues right after the previous page. A page that
        /// starts at a group row moves to the group's first data row and takes its headers from the
        /// view. descrInd counts the pages built here, so descriptors must be empty on entry for
        /// descrInd - 1 to point at the previous page.
        /// </summary>
        private static void BuildDescriptorsForGroupPagingMode(GridView view, ExportParams exportParams,
                                                               IList<ExportPageDescriptor> descriptors, int curIndex)
        {
            var groupsCount = view.GroupedColumns.Count;
            var lastDataRowBoundInd = curIndex;
            if ((exportParams.Modes & ExportModes.SelectedOnly) == ExportModes.SelectedOnly)
            {
                // Выделяем выбранную группу
                curIndex = XtraGridHelper.GetGroupRow(view, curIndex);
                XtraGridHelper.GetDataRowBoundsForGroupMode(view, ref curIndex, ref lastDataRowBoundInd);
            }
            else
            {
                // Without SelectedOnly the walk starts at -groupsCount and ends at the grid's last
                // data row.
                curIndex = -groupsCount;
                lastDataRowBoundInd = XtraGridHelper.GetLastDataRowIndInGrid(view);
            }

            var descrInd = 0;
            var groupRowInfoCache = new LastLevelGroupRowsInfoCache(view);
            while (curIndex <= lastDataRowBoundInd)
            {
                var descr = new ExportPageDescriptor();
                // Проверка, существуют ли уже заголовки для текущей строки данных
                bool headersExists;
                if (view.IsDataRow(curIndex))
                {
                    var parentRowHandle = view.GetParentRowHandle(curIndex);
                    headersExists = descriptors.Count != 0 && descriptors[descrInd - 1].HeaderRows.Contains(parentRowHandle);
                }
                else
                {
                    headersExists = false;
                    curIndex = XtraGridHelper.GetFirstDataRowForGroup(view, curIndex);
                }

                if (headersExists)
                {
                    BuildHeaderRowsFromPrevDescriptor(descriptors[descrInd - 1], descr);
                    descr.FirstRow = descriptors[descrInd - 1].EndRow + 1;
                }
                else
                {
                    XtraGridHelper.BuildHeaderRowsFromView(view, curIndex, descr.HeaderRows);
                    descr.FirstRow = curIndex;
                }

                curIndex = DefineLastIndex(view, curIndex, lastDataRowBoundInd, groupRowInfoCache);
                descr.EndRow = curIndex;
                curIndex++;
                descriptors.Add(descr);
                descrInd++;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Smeta")]
        public static List<ExportPageDescriptor> BuildDescriptors(GridView view, ExportParams exportParams,
                                                                           out ExportMode mode)
        {
            var descriptors = new List<ExportPageDescriptor>();
            // With SelectedOnly, rows are counted from SelectedRowInd, which is also the start
            // index. Flat paging still runs to the view's last row.
            var viewRowCount = view.RowCount;
            int rowsToExport;
            int curIndex;
            if ((exportParams.Modes & ExportModes.SelectedOnly) == ExportModes.SelectedOnly)
            {
                rowsToExport = XtraGridHelper.CalcAllRowsCount(view, exportParams.SelectedRowInd);
                curIndex = exportParams.SelectedRowInd;
            }
            else
            {
                rowsToExport = viewRowCount;
                curIndex = 0;
            }

            if (rowsToExport <= MAX_EXCEL_ROWS)
            {
                BuildDescriptorsForSimpleMode(view, exportParams, descriptors, curIndex, rowsToExport);
                mode = ExportMode.Simple;
                return descriptors;
            }

            if (view.GroupedColumns.Count == 0)
            {
                BuildDescriptorsForFlatPagingMode(descriptors, curIndex, viewRowCount);
                mode = ExportMode.FlatPaging;
                return descriptors;
            }

            BuildDescriptorsForGroupPagingMode(view, exportParams, descriptors, curIndex);
            mode = ExportMode.GroupPaging;
            return descriptors;
        }
    }
}
