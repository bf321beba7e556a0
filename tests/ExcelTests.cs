using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.UI.Common.Helpers;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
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
    /// ExcelHelper against the Excel stand-in (stubs/Excel), registered as installed while a test runs.
    /// </summary>
    public class ExcelTests : IDisposable
    {
        private const string PROG_ID = "Excel.Application";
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
            Registry.ClassesRoot.DeleteSubKeyTree(PROG_ID, false);
            Directory.Delete(folder, true);
        }

        /// <summary>An exported-grid-like .xls: header, a merged group row, numeric rows.</summary>
        private string WriteXls(string name, params double[] values)
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("Dish");
            sheet.GetRow(0).CreateCell(1).SetCellValue("Amount");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("Group: Soups");
            sheet.AddMergedRegion(new CellRangeAddress(1, 1, 0, 1));
            for (var i = 0; i < values.Length; i++)
            {
                var row = sheet.CreateRow(i + 2);
                row.CreateCell(0).SetCellValue("Borscht with a long name " + i);
                row.CreateCell(1).SetCellValue(values[i]);
            }
            var file = Path.Combine(folder, name);
            using (var stream = File.Create(file))
                book.Write(stream);
            return file;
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
            grid.DataSource = Enumerable.Range(0, count).Select(i => new ExcelRow { Name = "n" + i, Amount = 1000 + i, Group = i % 2 == 0 ? "even" : "odd" }).ToList();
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
            Assert.Equal("Group: even", sheet.GetRow(4).GetCell(0).StringCellValue);
            Assert.Equal("#,##0.00", sheet.GetRow(5).GetCell(2).CellStyle.GetDataFormatString());
            Assert.Equal(1000, sheet.GetRow(5).GetCell(2).NumericCellValue);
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
            Assert.Equal(new[] { "Main", "n2" }, new[] { book.GetSheetAt(0).SheetName, book.GetSheetAt(1).GetRow(3).GetCell(0).StringCellValue });
        }

        [Fact]
        public void MultiSheetXlsIsMergedAndNamedInExcel()
        {
            var file = Path.Combine(folder, "book.xls");
            var view = Grid(4, false);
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
            Assert.Equal("Terrace", book.GetSheetAt(1).GetRow(0).GetCell(0).StringCellValue);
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
            Assert.True(sheet.PrintSetup.Landscape);
            Assert.True(sheet.FitToPage);
        }

        [Fact]
        public void InstalledOnlyWhileTheClassIsRegistered()
        {
            Assert.True(ExcelHelper.ExcelInstalled());
            Registry.ClassesRoot.DeleteSubKeyTree(PROG_ID);
            Assert.False(ExcelHelper.ExcelInstalled());
            var file = WriteXls("report.xls", 5);
            var before = File.ReadAllBytes(file);
            Assert.False(ExcelHelper.SetupPageByContent(file, true, true, "Report", null, false));
            Assert.Equal(before, File.ReadAllBytes(file));
        }

        [Fact]
        public void SheetProcessingEndsUpInTheSavedFile()
        {
            var file = WriteXls("grid.xls", 1234.5, 7);
            var helper = new ExcelHelper(false);
            var app = helper.GetOfficeObject();
            var workbook = helper.LoadFile(app, file, false);
            var sheet = ExcelHelper.GetSheet(workbook, 1);
            Assert.Equal(4, ExcelHelper.GetSheetRowsCount(sheet));

            ExcelHelper.SetColumnMask(sheet, 2, "#,##0.00");
            ExcelHelper.AutofitColumns(app, sheet);
            ExcelHelper.PerformAutoScale(app, sheet);
            ExcelHelper.InsertCaption(app, sheet, "Sales [March/April]: all cafes of the city", new[] { "Cafe 1", "Cafe 2" });
            ExcelHelper.SetSheetName(sheet, "Sales [March/April]: all cafes of the city");
            Assert.Equal(8, ExcelHelper.GetSheetRowsCount(sheet));
            helper.SaveChanges(app, workbook, file);
            helper.CloseOfficeObj(ref app);
            Assert.Null(app);

            var saved = Read(file).GetSheetAt(0);
            Assert.Equal("Sales _March_April__ all cafes ", saved.SheetName);
            Assert.Equal("Cafe 2", saved.GetRow(2).GetCell(0).StringCellValue);
            Assert.Null(saved.GetRow(3)?.GetCell(0));
            Assert.Equal("Dish", saved.GetRow(4).GetCell(0).StringCellValue);
            Assert.Equal(new CellRangeAddress(5, 5, 0, 1).FormatAsString(), saved.GetMergedRegion(0).FormatAsString());
            Assert.Equal("#,##0.00", saved.GetRow(6).GetCell(1).CellStyle.GetDataFormatString());
            Assert.NotEqual("#,##0.00", saved.GetRow(6).GetCell(0).CellStyle.GetDataFormatString());
            Assert.True(saved.GetColumnWidth(0) > saved.DefaultColumnWidth * 256);
            Assert.True(saved.FitToPage);
            Assert.Equal(1, saved.PrintSetup.FitWidth);
            Assert.Equal(0, saved.PrintSetup.FitHeight);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MergeCollectsEverySheetIntoTheFirstWorkbook(bool copySheets)
        {
            var files = new[] { WriteXls("a.xls", 1), WriteXls("b.xls", 2, 3), WriteXls("c.xls", 4) };
            var helper = new ExcelHelper(false);
            var app = helper.GetOfficeObject();
            var names = new[] { "Main", "Extra", "Main" };
            for (var i = 0; i < files.Length; i++)
            {
                var workbook = helper.LoadFile(app, files[i], false);
                ExcelHelper.SetSheetName(ExcelHelper.GetSheet(workbook, 1), names[i]);
            }

            ExcelHelper.MergeWorkbooks(app, copySheets);
            ExcelHelper.ActivateFirstSheet(app);
            var workbooks = ReflectionHelper.GetProperty(app, "Workbooks");
            Assert.Equal(1, ReflectionHelper.GetProperty(workbooks, "Count"));
            var result = Path.Combine(folder, "merged.xls");
            helper.SaveChanges(app, ExcelHelper.GetFirstWorkbook(app), result);
            helper.CloseOfficeObj(ref app);
            Assert.Equal(0, ReflectionHelper.GetProperty(workbooks, "Count"));

            var saved = Read(result);
            Assert.Equal(new[] { "Main", "Extra", "Main (2)" },
                Enumerable.Range(0, saved.NumberOfSheets).Select(i => saved.GetSheetAt(i).SheetName));
            Assert.Equal(3, saved.GetSheetAt(1).GetRow(3).GetCell(1).NumericCellValue);
            Assert.Equal(1, saved.GetSheetAt(2).NumMergedRegions);
            Assert.Equal(0, saved.ActiveSheetIndex);
        }

        [Fact]
        public void DisposeClosesAnApplicationLeftHidden()
        {
            var helper = new ExcelHelper(false);
            var app = helper.GetOfficeObject();
            helper.LoadFile(app, WriteXls("left.xls", 1), false);
            helper.Dispose();
            Assert.Equal(0, ReflectionHelper.GetProperty(ReflectionHelper.GetProperty(app, "Workbooks"), "Count"));

            var shown = new ExcelHelper(true);
            app = shown.GetOfficeObject();
            shown.LoadFile(app, WriteXls("shown.xls", 1), false);
            shown.Dispose();
            Assert.Equal(1, ReflectionHelper.GetProperty(ReflectionHelper.GetProperty(app, "Workbooks"), "Count"));
        }
    }
}
