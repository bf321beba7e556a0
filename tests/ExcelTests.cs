/*
 * Export tests that run with the Excel.Application ProgId registered. The constructor loads an
 * assembly, creates the registry key and makes a fresh temporary folder. Dispose removes both, and
 * xUnit builds a new instance for each test. Grids are built from ExcelRow lists, and exports run
 * through Answer so any message box is closed and its text returned. The written .xls files are
 * read back with NPOI to check sheet names, cell texts and number formats. Recorder keeps the
 * application and workbook objects handed to a post-processor so Excel's state can be inspected
 * after the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    /// <summary>The grouped column comes last: the grid stand-in keeps a grouped column among the visible ones.</summary>
    public class ExcelRow
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public string Group { get; set; }
    }

    /// <summary>
    /// The export flows with the Excel stand-in (stubs/Excel), registered as installed while a test runs.
    /// </summary>
    public class ExcelTests : IDisposable
    {
        private const string PROG_ID = "Excel.Application";
        /// <summary>
        /// The GUID in the name gives each test instance its own folder, which Dispose deletes
        /// recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ExcelTests" + Guid.NewGuid().ToString("N"));

        public ExcelTests()
        {
            // CreateObject finds the stand-in by its ProgId once its assembly is loaded.
            Assembly.Load("Excel.Stub");
            Registry.ClassesRoot.CreateSubKey(PROG_ID).Close();
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The false argument keeps a missing key from throwing, so Dispose still goes on to
            // delete the folder.
            Registry.ClassesRoot.DeleteSubKeyTree(PROG_ID, false);
            Directory.Delete(folder, true);
        }

        private static IWorkbook Read(string file)
        {
            using (var stream = File.OpenRead(file))
                return new HSSFWorkbook(stream);
        }

        private static GridView Grid(int count, bool grouped)
        {
            var grid = new GridControl();
            var view = new GridView(grid);
            grid.MainView = view;
            // Amount is 1000 + i, so row 0 holds 1000. Even indexes fall into group even and odd
            // indexes into odd; for example, 4 rows put n0 and n2 in even.
            grid.DataSource = Enumerable.Range(0, count).Select(i => new ExcelRow { Name = "n" + i, Amount = 1000 + i, Group = i % 2 == 0 ? "even" : "odd" }).ToList();
            // GroupIndex 0 makes Group the only grouping level; -1 leaves the grid ungrouped.
            view.Columns["Group"].GroupIndex = grouped ? 0 : -1;
            view.Columns["Amount"].DisplayFormat.FormatType = FormatType.Numeric;
            view.Columns["Amount"].DisplayFormat.FormatString = "n2";
            return view;
        }

        /// <summary>
        /// Runs the export, closing any message box it shows; gives the box's text (null when none).
        /// </summary>
        private static string Answer(Action export)
        {
            string text = null;
            UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(f => { text = ((XtraMessageBoxArgs)f.Tag).Text; f.Close(); }, () => { export(); return true; });
            return text;
        }

        private class Recorder : IWorkbookPostProcessor
        {
            public readonly List<object[]> Calls = new List<object[]>();

            /// <summary>
            /// Each call is stored as an array of the application and the workbook; the grid test
            /// expects exactly one call.
            /// </summary>
            public void ProcessSheet(object appObj, object workbook) => Calls.Add(new[] { appObj, workbook });
        }

        [Fact]
        public void GridExportGoesThroughExcelAndClosesIt()
        {
            var file = Path.Combine(folder, "orders.xls");
            var recorder = new Recorder();
            Assert.Null(Answer(() => ExcelExportHelper.Export(new ExcelExportParams
            {
                DataSource = Grid(4, true).GridControl, FileName = file, Header = "Orders", HeaderDetails = { "March" },
                ShowProgressForm = false, AdditionalProcessors = new[] { recorder }
            })));

            var sheet = Read(file).GetSheetAt(0);
            Assert.Equal("Orders", sheet.SheetName);
            Assert.Equal("Orders", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("March", sheet.GetRow(1).GetCell(0).StringCellValue);
            // The header and detail take rows 0 and 1. The caption of the first group, even, is
            // expected in row 4 and its first data row in row 5, with Amount in column 2.
            Assert.Equal("Group: even", sheet.GetRow(4).GetCell(0).StringCellValue);
            Assert.Equal("#,##0.00", sheet.GetRow(5).GetCell(2).CellStyle.GetDataFormatString());
            Assert.Equal(1000, sheet.GetRow(5).GetCell(2).NumericCellValue);
            // A group row may have no cell in column 2. The null-conditional then reads General,
            // so the check passes whenever no number format is put there.
            Assert.Equal("General", sheet.GetRow(4).GetCell(2)?.CellStyle.GetDataFormatString() ?? "General");
            var call = Assert.Single(recorder.Calls);
            Assert.NotNull(call[1]);
            // Without ShowExcel the application is quit: no workbook left, not shown.
            Assert.Equal(0, ReflectionHelper.GetProperty(ReflectionHelper.GetProperty(call[0], "Workbooks"), "Count"));
            Assert.False((bool)ReflectionHelper.GetProperty(call[0], "Visible"));
        }

        [Fact]
        public void ExtraGridIsMergedIntoTheMainWorkbook()
        {
            var file = Path.Combine(folder, "main.xls");
            Answer(() => ExcelExportHelper.Export(new ExcelExportParams
            {
                DataSource = Grid(2, false).GridControl, FileName = file, Header = "Main", ShowProgressForm = false, AdditionalDataSources = new[] { Grid(3, false) }
            }));

            var book = Read(file);
            // The extra grid lands on a second sheet. Row 0 there is the column header, so its
            // third item n2 sits in row 3.
            Assert.Equal(new[] { "Main", "n2" }, new[] { book.GetSheetAt(0).SheetName, book.GetSheetAt(1).GetRow(3).GetCell(0).StringCellValue });
        }

        [Fact]
        public void MultiSheetXlsIsMergedAndNamedInExcel()
        {
            var file = Path.Combine(folder, "book.xls");
            var view = Grid(4, false);
            // DevExpressExcelExport is used directly with two Sheets entries, each with its own
            // Caption and one-row data list.
            Answer(() => new DevExpressExcelExport(new ExcelExportParams
            {
                DataSource = view.GridControl, FileName = file, Sheets = new[]
                {
                    new ExcelSheetInfo { Caption = "Hall", Data = new List<ExcelRow> { new ExcelRow { Name = "a" } } },
                    new ExcelSheetInfo { Caption = "Terrace", Data = new List<ExcelRow> { new ExcelRow { Name = "b" } } }
                }
            }).Export());

            var book = Read(file);
            Assert.Equal(new[] { "Hall", "Terrace" }, Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetAt(i).SheetName));
            // Each sheet starts with its caption in the first cell, hence Terrace in row 0 of the
            // second sheet.
            Assert.Equal("Terrace", book.GetSheetAt(1).GetRow(0).GetCell(0).StringCellValue);
            // Merging must not leave a second numbered file next to book.xls.
            Assert.False(File.Exists(Path.Combine(folder, "book1.xls")));
        }

        [Fact]
        public void DefaultExportIsLaidOutInExcelInsteadOfOpened()
        {
            var file = Path.Combine(folder, "report.xls");
            Assert.Null(Answer(() => ExcelExportHelper.Export(new ExcelExportParams
            {
                DataSource = Grid(2, false).GridControl, FileName = file, Header = "Report", HeaderDetails = { "Today" }, UseDefaultExport = true
            })));

            var sheet = Read(file).GetSheetAt(0);
            Assert.Equal("Report", sheet.SheetName);
            Assert.Equal("Today", sheet.GetRow(1).GetCell(0).StringCellValue);
            // With UseDefaultExport, the sheet must come back with the title and detail rows,
            // landscape printing and fit-to-page.
            Assert.True(sheet.PrintSetup.Landscape);
            Assert.True(sheet.FitToPage);
        }
    }
}
