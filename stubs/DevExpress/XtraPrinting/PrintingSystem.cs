// Stand-in for DevExpress's DevExpress.XtraPrinting.PrintingSystem: holds the document that links build
// (pages of text bricks) and writes it to .xls or .xlsx through NPOI: one row per brick top, one column per
// brick left, a brick wider than its column merged across the columns it covers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraPrinting
{
	public class PrintingSystem : Component
	{
		private readonly List<List<TextBrick>> pages = new List<List<TextBrick>> { new List<TextBrick>() };
		private bool landscape;
		private Margins margins = new Margins(100, 100, 100, 100);

		public PrintingSystem()
		{
			Graph = new BrickGraphics(this);
		}

		public BrickGraphics Graph { get; }

		/// <summary>Raised when an xlsx document is built, before it is saved.</summary>
		public event XlsxDocumentCreatedEventHandler XlsxDocumentCreated;

		internal SizeF ClientPageSize => landscape
			? new SizeF(1169 - margins.Left - margins.Right, 827 - margins.Top - margins.Bottom)
			: new SizeF(827 - margins.Left - margins.Right, 1169 - margins.Top - margins.Bottom);

		/// <summary>The lowest edge drawn so far: where the next link starts.</summary>
		internal float Bottom => pages.SelectMany(p => p).Select(b => b.Rect.Bottom).DefaultIfEmpty(0).Max();

		internal void BeginDocument(bool isLandscape, Margins pageMargins)
		{
			landscape = isLandscape;
			margins = pageMargins;
			pages.Clear();
			pages.Add(new List<TextBrick>());
			Graph.Offset = PointF.Empty;
		}

		internal void NewPage()
		{
			if (pages[pages.Count - 1].Count > 0)
				pages.Add(new List<TextBrick>());
		}

		internal void AddBrick(TextBrick brick) => pages[pages.Count - 1].Add(brick);

		public void ExportToXls(string filePath, XlsExportOptions options)
		{
			Export(filePath, () => new HSSFWorkbook(), options.TextExportMode, options.SheetName, (int)options.ExportMode, false);
		}

		public void ExportToXlsx(string filePath, XlsxExportOptions options)
		{
			Export(filePath, () => new XSSFWorkbook(), options.TextExportMode, options.SheetName, (int)options.ExportMode, true);
		}

		/// <summary>Mode 0 writes every page on one sheet, 1 a sheet per page, 2 a file per page numbered from 1 after the name.</summary>
		private void Export(string filePath, Func<IWorkbook> createWorkbook, TextExportMode mode, string sheetName, int exportMode, bool xlsx)
		{
			var name = string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName;
			if (exportMode == 2)
			{
				var ext = Path.GetExtension(filePath);
				for (int i = 0; i < pages.Count; i++)
					Save(filePath.Substring(0, filePath.Length - ext.Length) + (i + 1) + ext, createWorkbook(), new[] { pages[i] }, new[] { name }, mode, xlsx);
				return;
			}
			var sheets = exportMode == 1 ? pages : new List<List<TextBrick>> { pages.SelectMany(p => p).ToList() };
			var names = exportMode == 1 ? sheets.Select((p, i) => "Sheet" + (i + 1)).ToArray() : new[] { name };
			Save(filePath, createWorkbook(), sheets, names, mode, xlsx);
		}

		private void Save(string filePath, IWorkbook workbook, IList<List<TextBrick>> sheets, string[] names, TextExportMode mode, bool xlsx)
		{
			if (xlsx)
				XlsxDocumentCreated?.Invoke(this, new XlsxDocumentCreatedEventArgs(names));
			for (int i = 0; i < sheets.Count; i++)
			{
				var safeName = WorkbookUtil.CreateSafeSheetName(names[i]);
				WriteSheet(workbook, workbook.GetSheet(safeName) == null ? workbook.CreateSheet(safeName) : workbook.CreateSheet(), sheets[i], mode);
			}
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				workbook.Write(stream);
		}

		/// <summary>
		/// Only the text, the value and the font size reach the cells; a brick's BackColor and
		/// Sides are not written, while DevExpress's export carries a brick's background and
		/// borders into the sheet.
		/// </summary>
		private static void WriteSheet(IWorkbook workbook, ISheet sheet, List<TextBrick> bricks, TextExportMode mode)
		{
			var xs = bricks.Select(b => (int)Math.Round(b.Rect.Left)).Distinct().OrderBy(x => x).ToList();
			var ys = bricks.Select(b => (int)Math.Round(b.Rect.Top)).Distinct().OrderBy(y => y).ToList();
			var columnOf = xs.Select((x, i) => new { x, i }).ToDictionary(p => p.x, p => p.i);
			var rowOf = ys.Select((y, i) => new { y, i }).ToDictionary(p => p.y, p => p.i);
			var styles = new Dictionary<string, ICellStyle>();
			var right = bricks.Select(b => b.Rect.Right).DefaultIfEmpty(0).Max();
			foreach (var brick in bricks)
			{
				int r = rowOf[(int)Math.Round(brick.Rect.Top)], c = columnOf[(int)Math.Round(brick.Rect.Left)];
				int last = xs.Count(x => x < brick.Rect.Right - 0.5f) - 1;
				var row = sheet.GetRow(r) ?? sheet.CreateRow(r);
				var cell = row.CreateCell(c);
				var value = brick.TextValue;
				bool isDate = false;
				if (mode == TextExportMode.Text || value == null || value is string || value is char || value is Enum)
					cell.SetCellValue(brick.Text ?? Convert.ToString(value));
				else if (value is bool flag)
					cell.SetCellValue(flag);
				else if (value is DateTime date)
				{
					cell.SetCellValue(date);
					isDate = true;
				}
				else if (value is IConvertible)
					cell.SetCellValue(Convert.ToDouble(value));
				else
					cell.SetCellValue(brick.Text);
				var fontSize = brick.Font == null ? (short)0 : (short)Math.Round(brick.Font.SizeInPoints);
				if (isDate || fontSize > 0)
					cell.CellStyle = GetStyle(workbook, styles, isDate, fontSize);
				if (fontSize > 11)
					row.HeightInPoints = Math.Max(row.HeightInPoints, fontSize * 1.6f);
				if (last > c)
					sheet.AddMergedRegion(new CellRangeAddress(r, r, c, last));
			}
			for (int i = 0; i < xs.Count; i++)
			{
				var width = (i + 1 < xs.Count ? xs[i + 1] : right) - xs[i];
				sheet.SetColumnWidth(i, (int)Math.Min(255 * 256, Math.Max(1, width) * 256 / 7));
			}
		}

		private static ICellStyle GetStyle(IWorkbook workbook, Dictionary<string, ICellStyle> styles, bool isDate, short fontSize)
		{
			var key = isDate + "|" + fontSize;
			if (!styles.TryGetValue(key, out var style))
			{
				style = workbook.CreateCellStyle();
				if (isDate)
					style.DataFormat = workbook.CreateDataFormat().GetFormat("dd.mm.yyyy hh:mm");
				if (fontSize > 0)
				{
					var font = workbook.CreateFont();
					font.FontHeightInPoints = fontSize;
					style.SetFont(font);
				}
				styles[key] = style;
			}
			return style;
		}
	}
}
