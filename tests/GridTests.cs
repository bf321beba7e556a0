/*
 * Checks how XtraGridHelper and the grid extension methods walk a DevExpress GridView grouped two
 * levels deep: header chains, group bounds, row counts, parent lookups, a visibility filter, enum
 * lookup combos and the focused-cell colour. Every grid test builds the same seven-row view
 * through GroupedView, so each expected handle depends on that fixed data and its sort order. Data
 * handles follow sorted order, not list order, so handle 0 is list row 2. The focused-cell test
 * changes static UserConfig state and resets it in a finally block, so later tests start from the
 * defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Common;
using Brarovo.UI.Common.ControlExtentions;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public enum ElementVisible { Everywhere, GridOnly, ReportOnly, Nowhere }

    /// <summary>
    /// A and B become the outer and inner grouping columns; ElementVisible is what the visibility
    /// filter tests read.
    /// </summary>
    public class GridRow
    {
        public string A { get; set; }
        public string B { get; set; }
        public ElementVisible ElementVisible { get; set; }
    }

    public class GridTests
    {
        // Sorted by A, then B: X/p = list 2, 6; X/q = 0, 4; Y/p = 1, 3; Z/r = 5 (data handles 0..6).
        // Groups in visible order: X -1, X/p -2, X/q -3, Y -4, Y/p -5, Z -6, Z/r -7.
        private static GridView GroupedView(bool group = true)
        {
            // The order of this list fixes the list indices used in the header comment; reordering
            // it shifts every expected handle in the tests.
            var rows = new List<GridRow>
            {
                new GridRow { A = "X", B = "q", ElementVisible = ElementVisible.Everywhere },
                new GridRow { A = "Y", B = "p", ElementVisible = ElementVisible.ReportOnly },
                new GridRow { A = "X", B = "p", ElementVisible = ElementVisible.GridOnly },
                new GridRow { A = "Y", B = "p", ElementVisible = ElementVisible.Nowhere },
                new GridRow { A = "X", B = "q", ElementVisible = ElementVisible.GridOnly },
                new GridRow { A = "Z", B = "r", ElementVisible = ElementVisible.Everywhere },
                new GridRow { A = "X", B = "p", ElementVisible = ElementVisible.Everywhere },
            };
            var grid = new GridControl();
            var view = new GridView(grid);
            grid.MainView = view;
            grid.DataSource = rows;
            if (group)
            {
                view.Columns["A"].GroupIndex = 0;
                view.Columns["B"].GroupIndex = 1;
                // Without expanding, only group rows would be visible and the visible-row walks
                // would never reach a data row.
                view.ExpandAllGroups();
            }
            return view;
        }

        [Fact]
        public void GroupedViewWalkedByTheHelpers()
        {
            var view = GroupedView();
            var headers = new List<int>();
            // Data handle 3 is the second X/q row, so its header chain holds the X group and then
            // the X/q group, outer level first.
            XtraGridHelper.BuildHeaderRowsFromView(view, 3, headers);
            Assert.Equal(new[] { -1, -3 }, headers);
            // X's four rows take handles 0 to 3, so the first data row under Y is handle 4.
            Assert.Equal(4, XtraGridHelper.GetFirstDataRowForGroup(view, -4));
            // Handle 6 is the single Z/r row; after the source is emptied below, the same call
            // gives -1.
            Assert.Equal(6, XtraGridHelper.GetLastDataRowIndInGrid(view));
            // For a top group the count includes header rows: X, X/p with two rows, and X/q with
            // two rows gives 7.
            Assert.Equal(7, XtraGridHelper.CalcAllRowsCount(view, -1));
            // For a data handle the count covers its bottom-level group: the Y/p header plus
            // handles 4 and 5 gives 3.
            Assert.Equal(3, XtraGridHelper.CalcAllRowsCount(view, 4));
            // A data row maps to its bottom-level group, while a group handle maps to itself.
            Assert.Equal(-5, XtraGridHelper.GetGroupRow(view, 5));
            Assert.Equal(-4, XtraGridHelper.GetGroupRow(view, -4));
            // Valid handles run from -7 to -1 for groups and from 0 to 6 for data, so 7 and -8 sit
            // just outside.
            Assert.True(XtraGridHelper.IsOutOfRangeRow(view, 7));
            Assert.True(XtraGridHelper.IsOutOfRangeRow(view, -8));
            Assert.False(XtraGridHelper.IsOutOfRangeRow(view, -7));
            view.GridControl.DataSource = new List<GridRow>();
            Assert.Equal(-1, XtraGridHelper.GetLastDataRowIndInGrid(view));
        }

        [Fact]
        public void GroupBoundsForDataRowBottomGroupAndNestedGroup()
        {
            var view = GroupedView();
            int start = 3, end = 0;
            // start is both the input and an output. For data handle 3 the bounds are the first
            // and last rows of its group X/q, handles 2 and 3.
            XtraGridHelper.GetDataRowBoundsForGroupMode(view, ref start, ref end);
            Assert.Equal(new[] { 2, 3 }, new[] { start, end });

            start = -5;
            // A nested group handle gives its own rows: Y/p holds handles 4 and 5.
            XtraGridHelper.GetDataRowBoundsForGroupMode(view, ref start, ref end);
            Assert.Equal(new[] { 4, 5 }, new[] { start, end });

            start = -1;
            // A top group spans all its nested groups, so X covers X/p and X/q, handles 0 to 3.
            XtraGridHelper.GetDataRowBoundsForGroupMode(view, ref start, ref end);
            Assert.Equal(new[] { 0, 3 }, new[] { start, end });

            // -7 (Z/r) has only data rows under it. -6 (Z) holds a child group. Handle 6 is a data
            // row, not a group.
            Assert.True(XtraGridHelper.IsBottomLevelGroup(view, -7));
            Assert.False(XtraGridHelper.IsBottomLevelGroup(view, -6));
            Assert.False(XtraGridHelper.IsBottomLevelGroup(view, 6));
        }

        [Fact]
        public void UngroupedViewCountsEveryRowAlone()
        {
            var view = GroupedView(group: false);
            Assert.Equal(6, XtraGridHelper.GetLastDataRowIndInGrid(view));
            // Without grouping there are no header rows, so a row counts as one on its own.
            Assert.Equal(1, XtraGridHelper.CalcAllRowsCount(view, 3));
            var headers = new List<int>();
            XtraGridHelper.BuildHeaderRowsFromView(view, 3, headers);
            Assert.Empty(headers);
        }

        [Fact]
        public void LastLevelGroupCacheFindsParentsInAnyOrder()
        {
            var view = GroupedView();
            // The cache is queried out of order, and handle 0 is asked again at the end. Each
            // answer must still be the row's bottom-level group. Handle 7 does not exist and gives
            // int.MinValue.
            var cache = new LastLevelGroupRowsInfoCache(view);
            Assert.Equal(-2, cache.GetParentRowHandle(0));
            Assert.Equal(-2, cache.GetParentRowHandle(1));
            Assert.Equal(-7, cache.GetParentRowHandle(6));
            Assert.Equal(-3, cache.GetParentRowHandle(3));
            Assert.Equal(-5, cache.GetParentRowHandle(4));
            Assert.Equal(int.MinValue, cache.GetParentRowHandle(7));
            Assert.Equal(-2, cache.GetParentRowHandle(0));
        }

        [Fact]
        public void ElementVisibleFilterHidesOtherRows()
        {
            var view = GroupedView();
            // The assertions show the filter keeps only Everywhere and GridOnly rows. That drops
            // list rows 1 and 3, which are both Y rows, so Z is renumbered to group -4 and data
            // handle 4.
            view.AddElementVisibleFilter();
            view.ExpandAllGroups();
            var shown = Enumerable.Range(0, view.RowCount).Select(view.GetVisibleRowHandle).Where(view.IsDataRow)
                .Select(h => ((GridRow)view.GetRow(h)).ElementVisible).ToList();
            Assert.Equal(5, shown.Count);
            Assert.All(shown, v => Assert.True(v == ElementVisible.Everywhere || v == ElementVisible.GridOnly));
            // GetRowHandle takes a list index; the filtered-out list rows 1 and 3 get no valid
            // handle.
            Assert.True(view.GetRowHandle(1) < -1);
            Assert.True(view.GetRowHandle(3) < -1);
            // The Y group lost all its rows.
            Assert.Equal(new[] { -1, -2, 0, 1, -3, 2, 3, -4, -5, 4 },
                Enumerable.Range(0, view.RowCount).Select(view.GetVisibleRowHandle));
        }

        [Fact]
        public void EnumLookupListsTheEnumMembersWithImagesByPosition()
        {
            // The column starts with a plain RepositoryItem, which the first call replaces with an
            // image combo.
            var column = new GridColumn { FieldName = "ElementVisible", ColumnEdit = new RepositoryItem() };
            var images = new ImageList();
            images.Images.Add(new Bitmap(4, 4));
            images.Images.Add(new Bitmap(4, 4));
            XtraGridHelper.SetEnumLookupForColumn(column, typeof(ElementVisible));
            var combo = Assert.IsType<RepositoryItemImageComboBox>(column.ColumnEdit);
            combo.SmallImages = images;
            // Calling again on an existing combo keeps the same instance. Images are matched to
            // members by position: with two images, members 0 and 1 get indices 0 and 1, and the
            // other two get -1.
            XtraGridHelper.SetEnumLookupForColumn(column, typeof(ElementVisible));
            Assert.Same(combo, column.ColumnEdit);
            Assert.Equal(new object[] { ElementVisible.Everywhere, ElementVisible.GridOnly, ElementVisible.ReportOnly, ElementVisible.Nowhere },
                combo.Items.Select(i => i.Value));
            Assert.Equal(new[] { 0, 1, -1, -1 }, combo.Items.Select(i => i.ImageIndex));
            Assert.All(combo.Items, i => Assert.Equal(string.Empty, i.Description));
        }

        [Fact]
        public void FocusedCellColourComesFromTheUserConfig()
        {
            var view = new GridView();
            try
            {
                UserConfig.GridViewFocusedCellColor = Color.Gold;
                // With UserConfig.Instance unset, the colour stored in the static setting is not
                // applied. It is applied only once an instance exists.
                view.ApplyFocusedCellCustomColor();
                Assert.True(view.Appearance.FocusedCell.BackColor.IsEmpty);
                UserConfig.Instance = new UserConfig();
                view.ApplyFocusedCellCustomColor();
                Assert.Equal(Color.Gold, view.Appearance.FocusedCell.BackColor);
            }
            finally
            {
                // Both statics are reset so other tests do not inherit the instance or the gold
                // colour.
                UserConfig.Instance = null;
                UserConfig.GridViewFocusedCellColor = Color.Empty;
            }
        }
    }
}
