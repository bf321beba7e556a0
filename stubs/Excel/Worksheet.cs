// Stand-in for Excel's Worksheet automation object: name, ranges, page setup, activation, and
// Copy/Move after or before a sheet of another workbook (cells, styles, widths, heights, merged
// regions and print setup are carried over; a taken name gets " (2)" as in Excel).
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.SS.UserModel;

namespace Excel
{
    public class Worksheet
    {
        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        internal Workbook Workbook { get; }

        internal ISheet Sheet { get; }

        private int Index => Workbook.Book.GetSheetIndex(Sheet);

        public string Name
        {
            set => Workbook.Book.SetSheetName(Index, value);
        }

        public Range Cells => new Range(this, RangeKind.Cells);

        public Range Rows => new Range(this, RangeKind.Rows);

        public Range Columns => new Range(this, RangeKind.Columns);

        public Range UsedRange
        {
            get
            {
                var rows = Enumerable.Range(Sheet.FirstRowNum, Sheet.LastRowNum - Sheet.FirstRowNum + 1)
                    .Select(Sheet.GetRow).Where(r => r != null && r.LastCellNum > 0).ToList();
                if (rows.Count == 0)
                    return new Range(this, RangeKind.Cells, 1, 1, 1, 1);
                return new Range(this, RangeKind.Cells, rows.First().RowNum + 1, rows.Min(r => r.FirstCellNum) + 1,
                    rows.Last().RowNum + 1, rows.Max(r => r.LastCellNum));
            }
        }

        public PageSetup PageSetup => new PageSetup(Sheet);

        public void Activate()
        {
            for (var i = 0; i < Workbook.Book.NumberOfSheets; i++)
                Workbook.Book.GetSheetAt(i).IsSelected = i == Index;
            Workbook.Book.SetActiveSheet(Index);
        }

        public void Copy(object Before = null, object After = null)
        {
            CopyTo(Before, After);
        }

        public void Move(object Before = null, object After = null)
        {
            var source = Workbook;
            CopyTo(Before, After);
            source.Book.RemoveSheetAt(Index);
            // Excel closes a workbook whose last sheet was moved out.
            if (source.Book.NumberOfSheets == 0)
                source.Close(false);
        }

        private void CopyTo(object before, object after)
        {
            var anchor = (after ?? before) as Worksheet;
            // Excel's Copy or Move with neither Before nor After puts the sheet into a new
            // workbook; here that throws instead.
            if (anchor == null)
                throw new NotSupportedException("The stand-in copies a sheet next to another sheet only");
            var target = anchor.Workbook;
            var copy = target.Book.CreateSheet(FreeName(target, Sheet.SheetName));
            var styles = new Dictionary<short, ICellStyle>();
            var lastColumn = 0;
            foreach (IRow row in Sheet)
            {
                var newRow = copy.CreateRow(row.RowNum);
                if (row.Height != Sheet.DefaultRowHeight)
                    newRow.Height = row.Height;
                foreach (var cell in row.Cells)
                {
                    var newCell = newRow.CreateCell(cell.ColumnIndex);
                    CopyValue(cell, newCell);
                    ICellStyle style;
                    if (!styles.TryGetValue(cell.CellStyle.Index, out style))
                    {
                        style = target.Book.CreateCellStyle();
                        style.CloneStyleFrom(cell.CellStyle);
                        styles[cell.CellStyle.Index] = style;
                    }
                    newCell.CellStyle = style;
                }
                lastColumn = Math.Max(lastColumn, row.LastCellNum);
            }
            for (var c = 0; c < lastColumn; c++)
                copy.SetColumnWidth(c, Sheet.GetColumnWidth(c));
            for (var i = 0; i < Sheet.NumMergedRegions; i++)
                copy.AddMergedRegion(Sheet.GetMergedRegion(i));
            copy.FitToPage = Sheet.FitToPage;
            copy.PrintSetup.FitWidth = Sheet.PrintSetup.FitWidth;
            copy.PrintSetup.FitHeight = Sheet.PrintSetup.FitHeight;
            copy.PrintSetup.Scale = Sheet.PrintSetup.Scale;
            copy.PrintSetup.Landscape = Sheet.PrintSetup.Landscape;
            var position = anchor.Index + (ReferenceEquals(anchor, after) ? 1 : 0);
            target.Book.SetSheetOrder(copy.SheetName, position);
        }

        /// <summary>
        /// Formula, error and blank cells get no value, so formulas are lost; Excel's copy keeps
        /// the formulas.
        /// </summary>
        private static void CopyValue(ICell from, ICell to)
        {
            switch (from.CellType)
            {
                case CellType.Numeric:
                    to.SetCellValue(from.NumericCellValue);
                    break;
                case CellType.String:
                    to.SetCellValue(from.StringCellValue);
                    break;
                case CellType.Boolean:
                    to.SetCellValue(from.BooleanCellValue);
                    break;
            }
        }

        private static string FreeName(Workbook workbook, string name)
        {
            var result = name;
            for (var n = 2; workbook.Book.GetSheet(result) != null; n++)
            {
                var suffix = " (" + n + ")";
                result = name.Substring(0, Math.Min(name.Length, 31 - suffix.Length)) + suffix;
            }
            return result;
        }
    }
}
