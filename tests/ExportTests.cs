using System;
using System.Collections.Generic;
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

namespace Brarovo.UI.Common.Tests
{
    public class ExportRow
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public decimal Amount { get; set; }
    }

    public class ExportTests
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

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
            Assert.Contains(file, text);
            var sheet = Read(file);
            Assert.Equal(new[] { null, "Name", "Amount" }, Enumerable.Range(0, 3).Select(c => Cell(sheet, 0, c)));
            Assert.Equal("Group: even", Cell(sheet, 1, 0));
            Assert.Equal(new[] { "n0", "n2", "n4" }, Enumerable.Range(2, 3).Select(r => Cell(sheet, r, 1)));
            Assert.Equal("Group: odd", Cell(sheet, 5, 0));
            Assert.Equal(3.5, sheet.GetRow(7).GetCell(2).NumericCellValue);
            Assert.Equal(8, sheet.PhysicalNumberOfRows);
        }
    }
}
