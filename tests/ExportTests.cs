using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.UI.Common.Controls;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using NPOI.SS.UserModel;
using Xunit;
using FrameworkResources = Brarovo.Framework.Properties.Resources;

namespace Brarovo.UI.Common.Tests
{
    public class ExportRow
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public decimal Amount { get; set; }
    }

    public class PrintableLabel : Label, IPrintable
    {
        public void CreateArea(string areaName, BrickGraphics graph) =>
            graph.DrawBrick(new TextBrick { Rect = new RectangleF(0, 0, 200, 20), Text = Text });
    }

    public class ExportTests
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public ExportTests()
        {
            // These tests run as on a machine without Excel.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);
        }

        // Grouped by Group: "even" (-1) holds data handles 0.., "odd" (-2) the rest; columns Name, Group, Amount.
        private static GridView Grid(int count, bool grouped = true)
        {
            var grid = new GridControl();
            var view = new GridView(grid);
            grid.MainView = view;
            grid.DataSource = Enumerable.Range(0, count).Select(i => new ExportRow { Name = "n" + i, Group = i % 2 == 0 ? "even" : "odd", Amount = i + 0.5m }).ToList();
            view.Columns["Group"].GroupIndex = grouped ? 0 : -1;
            return view;
        }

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

        private static string Cell(ISheet sheet, int row, int col) => sheet.GetRow(row)?.GetCell(col)?.ToString();

        [Fact]
        public void GroupedGridGoesToOneXlsAndTheFailedOpenListsIt()
        {
            var file = Path.Combine(dir, "orders.xls");
            var text = Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = Grid(5).GridControl, FileName = file }));
            Assert.Equal(FrameworkResources.ExcelFilesPostprocessorFailedOpenFile, text.Split('\n')[0].Trim());
            Assert.Contains(file, text);
            var sheet = Read(file);
            Assert.Equal(new[] { null, "Name", "Group", "Amount" }, Enumerable.Range(0, 4).Select(c => Cell(sheet, 0, c)));
            Assert.Equal("Group: even", Cell(sheet, 1, 0));
            Assert.Equal(new[] { "n0", "n2", "n4" }, Enumerable.Range(2, 3).Select(r => Cell(sheet, r, 1)));
            Assert.Equal("Group: odd", Cell(sheet, 5, 0));
            Assert.Equal(3.5, sheet.GetRow(7).GetCell(3).NumericCellValue);
            Assert.Equal(8, sheet.PhysicalNumberOfRows);
        }

        [Fact]
        public void NoVisibleColumnsReportsNoDataAndTooManyColumnsWarn()
        {
            var view = Grid(5);
            foreach (var column in view.Columns)
                column.Visible = false;
            Assert.Equal(FrameworkResources.ExcelExportControlNoDataForExport,
                Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = view.GridControl, FileName = Path.Combine(dir, "a.xls") })));
            for (int i = 0; i < 257; i++)
                view.Columns.Add(new GridColumn { Name = "c" + i, FieldName = "Name", Visible = true });
            Assert.Equal(FrameworkResources.ExcelExportControlMaxColumnErrorMessage,
                Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = view.GridControl, FileName = Path.Combine(dir, "b.xls") })));
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void CancelInTheProgressFormWritesNothing()
        {
            var view = Grid(5);
            var cancelled = new ManualResetEventSlim();
            view.Columns.Add(new GridColumn { Name = "colLate", FieldName = "Late", UnboundType = UnboundColumnType.String, Visible = true });
            // The export thread copies this handler and waits in it until Cancel is pressed.
            view.CustomUnboundColumnData += (s, e) => { cancelled.Wait(10000); e.Value = "late"; };
            var file = Path.Combine(dir, "c.xls");
            UiTestUtil.WhenShown<ProgressBarForm, bool>(f => { f.CancelButton.PerformClick(); cancelled.Set(); },
                () => { Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = view.GridControl, FileName = file })); return true; });
            Assert.True(cancelled.IsSet);
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void SeventyThousandRowsGiveTwoNumberedFiles()
        {
            var view = Grid(70000, false);
            var file = Path.Combine(dir, "big.xls");
            var text = Answer(() => ExcelExportHelper.Export(new ExcelExportParams
            {
                DataSource = view.GridControl, FileName = file,
                Sheets = new[] { new ExcelSheetInfo { Data = (IList)view.DataSource, Caption = "Big" } }
            }));
            var files = text.Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith(".xls")).ToList();
            Assert.Equal(2, files.Count);
            Assert.EndsWith("big_0.xls", files[0]);
            Assert.EndsWith("big_1.xls", files[1]);
            Assert.Equal(new[] { 65002, 5000 }, files.Select(f => Read(f).PhysicalNumberOfRows));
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
            Assert.Equal(new[] { 4, 6 }, new[] { descriptors.Single().FirstRow, descriptors[0].EndRow });

            view = Grid(66000);
            view.ExpandAllGroups();
            descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, new ExportParams(), out mode);
            Assert.Equal(ExportMode.GroupPaging, mode);
            Assert.Equal(new[] { "0-64997:-1", "64998-65999:-2" },
                descriptors.Select(d => d.FirstRow + "-" + d.EndRow + ":" + string.Join(",", d.HeaderRows)));
        }

        [Fact]
        public void ExportNamedAfterTheTabAndExtraGridsListedWithoutExcel()
        {
            TabManager.INSTANCE.OpenTab(Guid.NewGuid(), "Orders");
            var main = ExcelExportHelper.GetExportFileName();
            Assert.Equal("Orders.xls", Path.GetFileName(main));
            var text = Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = Grid(5).GridControl, AdditionalDataSources = new[] { Grid(3, false) } }));
            var extra = Path.Combine(Path.GetDirectoryName(main), "Orders(1).xls");
            Assert.Contains(main + Environment.NewLine, text);
            Assert.Contains(extra, text);
            Assert.Equal("n2", Cell(Read(extra), 3, 0));
        }

        [Fact]
        public void DefaultExportForAnyPrintableOrWhenAsked()
        {
            var file = Path.Combine(dir, "d.xls");
            Assert.Contains(file, Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = new PrintableLabel { Text = "Total 12" }, FileName = file })));
            Assert.Equal("Total 12", Cell(Read(file), 0, 0));
            var xlsx = Path.Combine(dir, "g.xlsx");
            Answer(() => ExcelExportHelper.Export(new ExcelExportParams { DataSource = Grid(5).GridControl, FileName = xlsx, UseDefaultExport = true, ExportToXlsx = true, TextExportMode = true }));
            var sheet = Read(xlsx);
            Assert.Equal("Group: even", Cell(sheet, 1, 0));
            Assert.Equal(CellType.String, sheet.GetRow(2).GetCell(3).CellType);
        }

        [Fact]
        public void WorkbookWithTitleAndDetailsOrOneSheetPerCaption()
        {
            var view = Grid(4, false);
            var file = Path.Combine(dir, "w.xls");
            Answer(() => new DevExpressExcelExport(new ExcelExportParams
            {
                DataSource = view.GridControl, FileName = file, Header = "Sales", HeaderDetails = new List<string> { "March" },
                Filter = r => ((ExportRow)r).Amount > 1
            }).Export());
            var sheet = Read(file);
            Assert.Equal("Sales", sheet.SheetName);
            Assert.Equal(new[] { "Sales", "March", "Name", "n1", "n2", "n3" }, Enumerable.Range(0, 6).Select(r => Cell(sheet, r, 0)));
            Assert.Equal(6, sheet.PhysicalNumberOfRows);

            var rows = (List<ExportRow>)view.DataSource;
            var xlsx = Path.Combine(dir, "w.xlsx");
            Answer(() => new DevExpressExcelExport(new ExcelExportParams
            {
                DataSource = view.GridControl, FileName = xlsx, ExportToXlsx = true,
                Sheets = new[] { new ExcelSheetInfo { Caption = "First", Data = rows.Take(1).ToList() }, new ExcelSheetInfo { Caption = "Rest", Data = rows.Skip(1).ToList() } }
            }).Export());
            Assert.Equal(new[] { "First", "Rest" }, new[] { Read(xlsx, 0).SheetName, Read(xlsx, 1).SheetName });
            Assert.Equal(new[] { "Rest", "Name", "n1", "n2", "n3" }, Enumerable.Range(0, 5).Select(r => Cell(Read(xlsx, 1), r, 0)));
        }

        [Fact]
        public void ColumnMasksBecomeExcelFormats()
        {
            string Mask(FormatType type, string format, UnboundColumnType unbound = UnboundColumnType.Bound)
            {
                var column = new GridColumn { UnboundType = unbound };
                column.DisplayFormat.FormatType = type;
                column.DisplayFormat.FormatString = format;
                return XtraMasksHelper.TryConvertColumnMaskToExcelMask(column, out var mask) ? mask : null;
            }
            Assert.Equal("#,##0.00", Mask(FormatType.Numeric, "n2"));
            Assert.Equal("\"$\"#,##0", Mask(FormatType.Numeric, "c0"));
            Assert.Equal("0.000", Mask(FormatType.Numeric, "F3"));
            Assert.Null(Mask(FormatType.DateTime, "d"));
            Assert.Equal("dd.MM.yyyy", Mask(FormatType.DateTime, "dd.MM.yyyy"));
            Assert.Null(Mask(FormatType.Custom, "HH:mm"));
            Assert.Equal("HH:mm", Mask(FormatType.Custom, "HH:mm", UnboundColumnType.DateTime));

            var view = Grid(3);
            view.Columns["Amount"].DisplayFormat.FormatType = FormatType.Numeric;
            view.Columns["Amount"].DisplayFormat.FormatString = "n2";
            view.Columns["Group"].DisplayFormat.FormatType = FormatType.Numeric;
            view.Columns["Group"].DisplayFormat.FormatString = "n0";
            // One grouping level, then Amount at visible index 2: sheet column 1 + 1 + 2.
            Assert.Equal(new Dictionary<int, string> { { 4, "#,##0.00" } }, XtraMasksHelper.BuildExcelMasksForGridView(view));
        }
    }
}
