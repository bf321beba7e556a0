/*
 * Export tests run as on a machine without Excel. The constructor deletes the Excel.Application
 * registry key, and finished exports report the written files in a message box that Answer closes
 * and returns. Each instance gets its own temporary folder, and Grid builds ExportRow lists
 * grouped by Group unless told otherwise. Workbooks are opened with NPOI's WorkbookFactory and
 * read cell by cell through Column. Besides whole exports, the tests drive lower pieces directly:
 * the progress form and its cancellation, ExportPageDescriptorsBuilder for page splitting, and
 * XtraMasksHelper for turning display formats into Excel number formats.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.UI.Common.Controls;
using Brarovo.UI.Common.Helpers;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using NPOI.SS.UserModel;
using Xunit;
using R = Brarovo.Framework.Properties.Resources;

namespace Brarovo.UI.Common.Tests
{
    public class ExportRow
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Makes a plain label printable by drawing one 200 by 20 text brick with the label's text; the
    /// default-export test expects that text in the first cell.
    /// </summary>
    public class PrintableLabel : Label, IPrintable
    {
        public void CreateArea(string areaName, BrickGraphics graph) =>
            graph.DrawBrick(new TextBrick { Rect = new RectangleF(0, 0, 200, 20), Text = Text });
    }

    public class ExportTests
    {
        /// <summary>
        /// Created by the field initializer, so each test instance starts with its own empty
        /// folder, which the Directory.GetFiles checks depend on.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        // These tests run as on a machine without Excel.
        public ExportTests() => Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);

        // Columns Name, Group, Amount; grouped by Group: "even" (-1) holds data handles 0.., "odd" (-2) the rest.
        private static GridView Grid(int count, bool grouped = true)
        {
            var view = new GridView(new GridControl());
            view.GridControl.MainView = view;
            view.GridControl.DataSource = Enumerable.Range(0, count).Select(i => new ExportRow { Name = "n" + i, Group = i % 2 == 0 ? "even" : "odd", Amount = i + 0.5m }).ToList();
            view.Columns["Group"].GroupIndex = grouped ? 0 : -1;
            return view;
        }

        /// <summary>
        /// A null name leaves FileName null so the export chooses the name itself, as the
        /// tab-naming test needs.
        /// </summary>
        private ExcelExportParams Params(IPrintable source, string name) => new ExcelExportParams { DataSource = source, FileName = name == null ? null : Path.Combine(dir, name) };

        /// <summary>Runs the export and answers the message box it shows; gives the box's text (null when none).</summary>
        private static string Answer(Action export)
        {
            string text = null;
            UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(f => { text = ((XtraMessageBoxArgs)f.Tag).Text; f.Close(); }, () => { export(); return true; });
            return text;
        }

        private static ISheet Read(string file, int sheet = 0)
        {
            using (var stream = File.OpenRead(file))
                return WorkbookFactory.Create(stream).GetSheetAt(sheet);
        }

        /// <summary>
        /// Missing rows or cells give null instead of throwing, so blank cells compare as null in
        /// the expected arrays.
        /// </summary>
        private static string[] Column(ISheet sheet, int col, int count) =>
            Enumerable.Range(0, count).Select(r => sheet.GetRow(r)?.GetCell(col)?.ToString()).ToArray();

        [Fact]
        public void GroupedGridGoesToOneXlsAndTheFailedOpenListsIt()
        {
            var view = Grid(5);
            // Uppercasing Name through CustomColumnDisplayText checks that the export writes
            // display text rather than raw values: n0 must appear as N0.
            view.CustomColumnDisplayText += (s, e) => { if (e.Column.FieldName == "Name") e.DisplayText = e.DisplayText.ToUpper(); };
            var p = Params(view.GridControl, "orders.xls");
            var text = Answer(() => ExcelExportHelper.Export(p));
            // The message starts with the failed-open text, followed by each file on a new line
            // indented by two spaces.
            Assert.StartsWith(R.ExcelFilesPostprocessorFailedOpenFile + Environment.NewLine + "  " + p.FileName, text);
            var sheet = Read(p.FileName);
            // With 5 grouped rows, even holds n0, n2 and n4 and odd holds n1 and n3. Row 0 holds
            // the headers, the group captions sit in column 0 of rows 1 and 5, and each group's
            // names follow in column 1.
            Assert.Equal(new[] { null, "Group: even", null, null, null, "Group: odd", null, null, null }, Column(sheet, 0, 9));
            Assert.Equal(new[] { "Name", null, "N0", "N2", "N4", null, "N1", "N3", null }, Column(sheet, 1, 9));
            // Row 7 is n3, whose Amount is 3 + 0.5 = 3.5, read back as a numeric cell.
            Assert.Equal(3.5, sheet.GetRow(7).GetCell(3).NumericCellValue);
        }

        [Fact]
        public void NoVisibleColumnsReportsNoDataAndTooManyColumnsWarn()
        {
            var view = Grid(5);
            foreach (var column in view.Columns)
                column.Visible = false;
            // With every column hidden, the grouped one included, the export shows the no-data
            // message.
            Assert.Equal(R.ExcelExportControlNoDataForExport, Answer(() => ExcelExportHelper.Export(Params(view.GridControl, "a.xls"))));
            // Adding 257 visible columns must trigger the maximum-columns message instead.
            for (int i = 0; i < 257; i++)
                view.Columns.Add(new GridColumn { Name = "c" + i, FieldName = "Name", Visible = true });
            Assert.Equal(R.ExcelExportControlMaxColumnErrorMessage, Answer(() => ExcelExportHelper.Export(Params(view.GridControl, "b.xls"))));
            // Neither a.xls nor b.xls may have been written.
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void CancelInTheProgressFormWritesNothingAndLeavesTheOwnerUsable()
        {
            var owner = new Form();
            owner.Show();
            var view = Grid(5);
            var cancelled = new ManualResetEventSlim();
            // An unbound column makes the grid raise CustomUnboundColumnData for its rows, which
            // lets the handler below hold the export while the progress form is open.
            view.Columns.Add(new GridColumn { Name = "colLate", FieldName = "Late", UnboundType = UnboundColumnType.String, Visible = true });
            // The export thread takes this handler over and waits in it until Cancel is pressed and the dialog has ended.
            view.CustomUnboundColumnData += (s, e) => { if (cancelled.Wait(10000)) Thread.Sleep(100); };
            // The event is set only after Cancel has been clicked, so the handler's wait cannot
            // end before the cancel; the 10-second timeout keeps a missing progress form from
            // hanging the test.
            UiTestUtil.WhenShown<ProgressBarForm, bool>(f => { f.CancelButton.PerformClick(); cancelled.Set(); },
                () => { var p = Params(view.GridControl, "c.xls"); p.Owner = owner; Answer(() => ExcelExportHelper.Export(p)); return true; });
            Assert.True(cancelled.IsSet);
            Assert.Empty(Directory.GetFiles(dir));
            // The owner must be enabled again once the cancelled progress dialog is gone.
            Assert.True(owner.Enabled);
            // The next dialog stays open until it is answered.
            Assert.Equal("next", Answer(() => GuiUtil.ShowInfoMessage(owner, "next")));
            owner.Dispose();
        }

        private class CancelOnProgress : IProgressForm
        {
            public readonly CancellationTokenSource Source = new CancellationTokenSource();
            /// <summary>
            /// Cancels on the first progress report strictly between 0 and 100, so neither the
            /// starting nor the final report triggers it.
            /// </summary>
            public void SetProgress(int progress) { if (progress > 0 && progress < 100) Source.Cancel(); }
            public void CloseProgress() { }
        }

        [Fact]
        public void CancelWhileThePageIsWrittenStopsIt()
        {
            var progress = new CancelOnProgress();
            // The export is driven directly through ExcelExportHelperDummyForm with this progress
            // object, so the token is cancelled by the export's own progress reports.
            var prms = new ExportParams
            {
                CancellationTokenSource = progress.Source, Progress = progress, Modes = ExportModes.Undefined, ExportFileName = Path.Combine(dir, "p.xls"),
                GridData = new[] { (IList)Grid(5).GridControl.DataSource }, ColumnsTags = new System.Collections.Generic.Dictionary<string, object>(),
                ColumnsFormatProviders = new System.Collections.Generic.Dictionary<string, IFormatProvider>()
            };
            using (var form = new ExcelExportHelperDummyForm(prms))
                Assert.Throws<OperationCanceledException>(() => form.DoExport());
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void SeventyThousandRowsGiveTwoNumberedFiles()
        {
            var p = Params(Grid(70000, false).GridControl, "big.xls");
            p.Sheets = new[] { new ExcelSheetInfo { Data = (IList)((GridControl)p.DataSource).DataSource } };
            // The first line of the message is its text and is skipped; Trim removes the
            // indentation and the carriage return left by splitting on line feeds.
            var files = Answer(() => ExcelExportHelper.Export(p)).Split('\n').Skip(1).Select(l => l.Trim()).Where(l => l != "").ToList();
            Assert.Equal(new[] { "big_0.xls", "big_1.xls" }, files.Select(f => f.Substring(f.Length - 9)));
            // Each file has one header row, so 65001 + 5001 rows hold 65000 + 5000 = 70000 data
            // rows.
            Assert.Equal(new[] { 65001, 5001 }, files.Select(f => Read(f).PhysicalNumberOfRows));
        }

        [Fact]
        public void DescriptorsForSelectedGroupAndForGroupPaging()
        {
            var view = Grid(7);
            view.ExpandAllGroups();
            view.FocusedRowHandle = -2;
            var prms = new ExportParams { Modes = ExportModes.SelectedOnly, SelectedRowInd = view.GetSelectedRows()[0] };
            var descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, prms, out var mode);
            Assert.Equal(ExportMode.Simple, mode);
            // With 7 rows, even holds data handles 0 to 3 and odd 4 to 6. Focusing the odd group
            // row -2 in SelectedOnly mode gives one Simple page from 4 to 6.
            Assert.Equal(new[] { 4, 6 }, new[] { descriptors.Single().FirstRow, descriptors[0].EndRow });

            view = Grid(66000);
            view.ExpandAllGroups();
            descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, new ExportParams(), out mode);
            Assert.Equal(ExportMode.GroupPaging, mode);
            // 66000 rows give GroupPaging, and each page lists the group row handles repeated at
            // its top: -1 for the first page, -2 for the second.
            Assert.Equal(new[] { "0-64997:-1", "64998-65999:-2" }, descriptors.Select(d => d.FirstRow + "-" + d.EndRow + ":" + string.Join(",", d.HeaderRows)));

            // The selected group's last page stops at its last row: "even" holds data handles 0..65049.
            view = Grid(130100);
            view.ExpandAllGroups();
            prms = new ExportParams { Modes = ExportModes.SelectedOnly, SelectedRowInd = -1 };
            descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, prms, out mode);
            // 130100 / 2 = 65050 rows per group, so the selected even group ends at handle 65049
            // and its second page is a short one.
            Assert.Equal(new[] { "0-64998", "64999-65049" }, descriptors.Select(d => d.FirstRow + "-" + d.EndRow));
        }

        [Fact]
        public void ExportNamedAfterTheTabAndExtraGridsListedWithoutExcel()
        {
            // GetExportFileName names the file after the opened tab, and the extra grid's file
            // takes the same stem with (1).
            TabManager.INSTANCE.OpenTab(Guid.NewGuid(), "Orders");
            var main = ExcelExportHelper.GetExportFileName();
            var extra = Path.Combine(Path.GetDirectoryName(main), "Orders(1).xls");
            Assert.Equal("Orders.xls", Path.GetFileName(main));
            var p = Params(Grid(5).GridControl, null);
            p.AdditionalDataSources = new[] { Grid(3, false) };
            // The message ends with the main file and then the extra grid's file, each on its own
            // indented line.
            Assert.EndsWith(main + Environment.NewLine + "  " + extra + Environment.NewLine, Answer(() => ExcelExportHelper.Export(p)));
            // The extra grid is ungrouped, so its third item n2 sits in row 3 under the header
            // row.
            Assert.Equal("n2", Column(Read(extra), 0, 4)[3]);
        }

        [Fact]
        public void DefaultExportForAnyPrintableOrWhenAsked()
        {
            // A label is not a grid, so this goes through the default export; the message must
            // still name the written file.
            var p = Params(new PrintableLabel { Text = "Total 12" }, "d.xls");
            Assert.Contains(p.FileName, Answer(() => ExcelExportHelper.Export(p)));
            Assert.Equal("Total 12", Column(Read(p.FileName), 0, 1)[0]);
            p = Params(Grid(5).GridControl, "g.xlsx");
            // The chained assignment sets all three flags; with TextExportMode, Amount must come
            // back as a string cell.
            p.UseDefaultExport = p.ExportToXlsx = p.TextExportMode = true;
            Answer(() => ExcelExportHelper.Export(p));
            var sheet = Read(p.FileName);
            Assert.Equal("Group: even", Column(sheet, 0, 2)[1]);
            Assert.Equal(CellType.String, sheet.GetRow(2).GetCell(3).CellType);
        }

        [Fact]
        public void WorkbookWithTitleAndDetailsOrOneSheetPerCaption()
        {
            var p = Params(Grid(4, false).GridControl, "w.xls");
            p.Header = "Sales";
            p.HeaderDetails.Add("March");
            // The filter keeps rows with Amount above 1, so n0 (0.5) is dropped. n1 to n3 then
            // follow the title, detail and header rows, and the next row is empty.
            p.Filter = r => ((ExportRow)r).Amount > 1;
            Answer(() => new DevExpressExcelExport(p).Export());
            Assert.Equal(new[] { "Sales", "March", "Name", "n1", "n2", "n3", null }, Column(Read(p.FileName), 0, 7));
            Assert.Equal("Sales", Read(p.FileName).SheetName);

            var rows = ((IList)((GridControl)p.DataSource).DataSource).Cast<ExportRow>();
            p = Params(p.DataSource, "w.xlsx");
            p.ExportToXlsx = true;
            // The same rows are split over two captioned sheets: First gets n0 and Rest the other
            // three, each sheet beginning with its caption above the header row.
            p.Sheets = new[] { new ExcelSheetInfo { Caption = "First", Data = rows.Take(1).ToList() }, new ExcelSheetInfo { Caption = "Rest", Data = rows.Skip(1).ToList() } };
            Answer(() => new DevExpressExcelExport(p).Export());
            Assert.Equal("First", Read(p.FileName, 0).SheetName);
            Assert.Equal(new[] { "Rest", "Name", "n1", "n2", "n3" }, Column(Read(p.FileName, 1), 0, 5));
        }

        [Fact]
        public void ColumnMasksBecomeExcelFormats()
        {
            // Builds a bare column with one display format and returns the converted Excel format,
            // or null when TryConvertColumnMaskToExcelMask declines.
            string Mask(FormatType type, string format, UnboundColumnType unbound = UnboundColumnType.Bound)
            {
                var column = new GridColumn { UnboundType = unbound, DisplayFormat = { FormatType = type, FormatString = format } };
                return XtraMasksHelper.TryConvertColumnMaskToExcelMask(column, out var mask) ? mask : null;
            }
            // Of these six cases, the numeric formats, the explicit date pattern and a custom
            // pattern on a DateTime unbound column convert. The standard d pattern and a custom
            // pattern on a bound column give null.
            Assert.Equal(new[] { "#,##0.00", "0.000", null, "dd.MM.yyyy", null, "HH:mm" }, new[]
            {
                Mask(FormatType.Numeric, "n2"), Mask(FormatType.Numeric, "F3"), Mask(FormatType.DateTime, "d"),
                Mask(FormatType.DateTime, "dd.MM.yyyy"), Mask(FormatType.Custom, "HH:mm"), Mask(FormatType.Custom, "HH:mm", UnboundColumnType.DateTime)
            });
            var view = Grid(3);
            view.Columns["Amount"].DisplayFormat.FormatType = view.Columns["Group"].DisplayFormat.FormatType = FormatType.Numeric;
            view.Columns["Amount"].DisplayFormat.FormatString = view.Columns["Group"].DisplayFormat.FormatString = "n2";
            // The grouped column is skipped; Amount at visible index 2 after one grouping level: sheet column 1 + 1 + 2.
            Assert.Equal(new[] { "4:#,##0.00" }, XtraMasksHelper.BuildExcelMasksForGridView(view).Select(m => m.Key + ":" + m.Value));
        }
    }
}
