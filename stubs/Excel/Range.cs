// Stand-in for Excel's Range automation object: a block of cells of one sheet (1-based, as in
// Excel) seen as cells, rows or columns; number format, merge state, value, font, fitting and row
// insertion act on the NPOI sheet.
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.SS.UserModel;

namespace Excel
{
    internal enum RangeKind
    {
        Cells,
        Rows,
        Columns
    }

    public class Range
    {
        private readonly Worksheet worksheet;
        private readonly RangeKind kind;
        private readonly int firstRow, firstColumn, lastRow, lastColumn;

        internal Range(Worksheet worksheet, RangeKind kind)
            : this(worksheet, kind, 1, 1, worksheet.Workbook.Version.MaxRows,
                worksheet.Workbook.Version.MaxColumns)
        {
        }

        internal Range(Worksheet worksheet, RangeKind kind, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.worksheet = worksheet;
            this.kind = kind;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        private ISheet Sheet => worksheet.Sheet;

        private int Width => lastColumn - firstColumn + 1;

        public Range this[int index]
        {
            get
            {
                switch (kind)
                {
                    case RangeKind.Rows:
                        return new Range(worksheet, kind, firstRow + index - 1, firstColumn, firstRow + index - 1, lastColumn);
                    case RangeKind.Columns:
                        return new Range(worksheet, kind, firstRow, firstColumn + index - 1, lastRow, firstColumn + index - 1);
                    default:
                        return this[(index - 1) / Width + 1, (index - 1) % Width + 1];
                }
            }
        }

        public Range this[int row, int column] =>
            new Range(worksheet, RangeKind.Cells, firstRow + row - 1, firstColumn + column - 1, firstRow + row - 1, firstColumn + column - 1);

        public int Row => firstRow;

        public int Count =>
            kind == RangeKind.Rows ? lastRow - firstRow + 1 :
            kind == RangeKind.Columns ? Width : (lastRow - firstRow + 1) * Width;

        public Range Rows => new Range(worksheet, RangeKind.Rows, firstRow, firstColumn, lastRow, lastColumn);

        public Range Columns => new Range(worksheet, RangeKind.Columns, firstRow, firstColumn, lastRow, lastColumn);

        public Font Font => new Font(this);

        public string NumberFormat
        {
            set
            {
                SetStyle(value, null, null);
                // Cells written later into a whole column take the column's format.
                if (kind == RangeKind.Columns && firstRow == 1 && lastRow == worksheet.Workbook.Version.MaxRows)
                {
                    for (var c = firstColumn - 1; c < lastColumn; c++)
                        Sheet.SetDefaultColumnStyle(c, worksheet.Workbook.DeriveStyle(Sheet.GetColumnStyle(c) ?? Sheet.Workbook.GetCellStyleAt(0), value, null, null));
                }
            }
        }

        public bool MergeCells
        {
            get
            {
                for (var i = 0; i < Sheet.NumMergedRegions; i++)
                    if (Sheet.GetMergedRegion(i).IsInRange(firstRow - 1, firstColumn - 1))
                        return true;
                return false;
            }
        }

        public object Value
        {
            set
            {
                // Only cells that already exist get the value, unless the range is a single cell,
                // which is created; Excel writes every cell of the range, empty ones included.
                foreach (var cell in Cells(true))
                {
                    if (value is string || value == null)
                        cell.SetCellValue((string)value);
                    else if (value is bool)
                        cell.SetCellValue((bool)value);
                    else
                        cell.SetCellValue(Convert.ToDouble(value));
                }
            }
        }

        public void AutoFit()
        {
            if (kind == RangeKind.Columns)
            {
                var used = Math.Min(lastColumn, UsedRows().Select(r => (int)r.LastCellNum).DefaultIfEmpty(0).Max());
                for (var c = firstColumn - 1; c < used; c++)
                    Sheet.AutoSizeColumn(c);
            }
            else if (kind == RangeKind.Rows)
            {
                // Height for the lines of the tallest cell in its font, never below the default.
                foreach (var row in UsedRows())
                {
                    // This is an estimate: line count times font height times 1.3, so two lines at
                    // 10 pt give 26 pt; Excel measures the rendered text instead.
                    var height = row.Cells.Select(c => (c.ToString().Split('\n').Length)
                        * c.CellStyle.GetFont(Sheet.Workbook).FontHeightInPoints * 1.3).DefaultIfEmpty(0).Max();
                    row.HeightInPoints = (float)Math.Max(height, Sheet.DefaultRowHeightInPoints);
                }
            }
            else
                throw new NotSupportedException("AutoFit needs rows or columns");
        }

        public void Insert()
        {
            // Only whole rows can be inserted here; Excel's Range.Insert also inserts cells,
            // shifting them down or right.
            if (kind != RangeKind.Rows)
                throw new NotSupportedException("The stand-in inserts whole rows only");
            if (firstRow - 1 <= Sheet.LastRowNum)
                Sheet.ShiftRows(firstRow - 1, Sheet.LastRowNum, lastRow - firstRow + 1, true, false);
        }

        /// <summary>
        /// As with Value, a multi-cell range styles only the cells that exist; Excel formats the
        /// empty cells of the range too.
        /// </summary>
        internal void SetStyle(string format, bool? bold, double? size)
        {
            foreach (var cell in Cells(IsSingleCell))
                cell.CellStyle = worksheet.Workbook.DeriveStyle(cell.CellStyle, format, bold, size);
        }

        private ICell TopLeft()
        {
            var row = Sheet.GetRow(firstRow - 1) ?? Sheet.CreateRow(firstRow - 1);
            return row.GetCell(firstColumn - 1) ?? row.CreateCell(firstColumn - 1);
        }

        private bool IsSingleCell => firstRow == lastRow && firstColumn == lastColumn;

        private IEnumerable<IRow> UsedRows()
        {
            for (var r = Math.Max(firstRow - 1, Sheet.FirstRowNum); r <= Math.Min(lastRow - 1, Sheet.LastRowNum); r++)
            {
                var row = Sheet.GetRow(r);
                if (row != null)
                    yield return row;
            }
        }

        /// <summary>
        /// The cells of the range that exist (a single cell is created when asked).
        /// </summary>
        private IEnumerable<ICell> Cells(bool createSingle)
        {
            if (createSingle && IsSingleCell)
                return new[] { TopLeft() };
            return UsedRows().SelectMany(row => row.Cells)
                .Where(c => c.ColumnIndex >= firstColumn - 1 && c.ColumnIndex <= lastColumn - 1).ToList();
        }
    }
}
