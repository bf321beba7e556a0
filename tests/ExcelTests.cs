using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Brarovo.Framework.UI.Common;
using Brarovo.UI.Common.Helpers;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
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

        [Fact]
        public void InstalledOnlyWhileTheClassIsRegistered()
        {
            Assert.True(ExcelHelper.ExcelInstalled());
            Registry.ClassesRoot.DeleteSubKeyTree(PROG_ID);
            Assert.False(ExcelHelper.ExcelInstalled());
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
            Assert.Equal(new[] { "Sales [March/April]: all cafes of the city", "Cafe 1", "Cafe 2" },
                Enumerable.Range(0, 3).Select(r => saved.GetRow(r).GetCell(0).StringCellValue));
            Assert.True(saved.GetRow(0).GetCell(0).CellStyle.GetFont(saved.Workbook).IsBold);
            Assert.Null(saved.GetRow(3)?.GetCell(0));
            Assert.Equal("Dish", saved.GetRow(4).GetCell(0).StringCellValue);
            Assert.Equal(new CellRangeAddress(5, 5, 0, 1).FormatAsString(), saved.GetMergedRegion(0).FormatAsString());
            Assert.Equal("#,##0.00", saved.GetRow(6).GetCell(1).CellStyle.GetDataFormatString());
            Assert.Equal(1234.5, saved.GetRow(6).GetCell(1).NumericCellValue);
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
        public void PageSetupByContentNeedsExcel()
        {
            var file = WriteXls("report.xls", 5);
            var before = File.ReadAllBytes(file);
            Registry.ClassesRoot.DeleteSubKeyTree(PROG_ID);
            Assert.False(ExcelHelper.SetupPageByContent(file, false, true, "Report", new[] { "Today" }, false));
            Assert.Equal(before, File.ReadAllBytes(file));

            Registry.ClassesRoot.CreateSubKey(PROG_ID).Close();
            Assert.True(ExcelHelper.SetupPageByContent(file, false, true, "Report", new[] { "Today" }, false));
            var saved = Read(file).GetSheetAt(0);
            Assert.Equal("Report", saved.SheetName);
            Assert.Equal("Today", saved.GetRow(1).GetCell(0).StringCellValue);
            Assert.True(saved.PrintSetup.Landscape);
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
