// Stand-in for Excel's Workbook automation object: one NPOI workbook, saved in its own format
// (.xls stays .xls), and the cell styles derived when a number format or font is set.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;

namespace Excel
{
    public class Workbook
    {
        private const int XL_OPEN_XML_WORKBOOK = 51;
        private const int XL_EXCEL8 = 56;
        private const int XL_WORKBOOK_NORMAL = -4143;

        private readonly Dictionary<string, ICellStyle> derivedStyles = new Dictionary<string, ICellStyle>();

        internal Workbook(Application application, IWorkbook book)
        {
            Application = application;
            Book = book;
        }

        internal Application Application { get; }

        internal IWorkbook Book { get; }

        internal SpreadsheetVersion Version => Book is HSSFWorkbook ? SpreadsheetVersion.EXCEL97 : SpreadsheetVersion.EXCEL2007;

        public Sheets Worksheets => new Sheets(this);

        public void SaveAs(string Filename, object FileFormat = null)
        {
            if (FileFormat != null)
            {
                var format = Convert.ToInt32(FileFormat);
                var xls = format == XL_EXCEL8 || format == XL_WORKBOOK_NORMAL;
                // A format other than the book's own is refused, while Excel converts the workbook
                // to the requested format.
                if (!xls && format != XL_OPEN_XML_WORKBOOK || xls != Book is HSSFWorkbook)
                    throw new NotSupportedException("The stand-in saves a workbook in its own format only: " + format);
            }
            // With alerts on, an existing file makes CreateNew throw; Excel would instead ask
            // whether to replace it.
            if (File.Exists(Filename) && !Application.DisplayAlerts)
                File.Delete(Filename);
            using (var stream = new FileStream(Filename, FileMode.CreateNew))
                Book.Write(stream);
        }

        /// <summary>Closes without saving (the library always passes false).</summary>
        public void Close(object SaveChanges)
        {
            // SaveChanges is ignored here, while Excel saves first when it is true.
            Application.Workbooks.Items.Remove(this);
        }

        /// <summary>
        /// A style like the given one with another number format and/or font weight and size.
        /// </summary>
        internal ICellStyle DeriveStyle(ICellStyle basis, string format, bool? bold, double? size)
        {
            var key = string.Join("|", basis.Index, format, bold, size);
            ICellStyle style;
            if (derivedStyles.TryGetValue(key, out style))
                return style;
            style = Book.CreateCellStyle();
            style.CloneStyleFrom(basis);
            if (format != null)
                style.DataFormat = Book.CreateDataFormat().GetFormat(format);
            if (bold != null || size != null)
            {
                var old = basis.GetFont(Book);
                var font = Book.CreateFont();
                font.FontName = old.FontName;
                font.Color = old.Color;
                font.IsItalic = old.IsItalic;
                font.IsStrikeout = old.IsStrikeout;
                font.Underline = old.Underline;
                font.IsBold = bold ?? old.IsBold;
                font.FontHeightInPoints = size ?? old.FontHeightInPoints;
                style.SetFont(font);
            }
            derivedStyles[key] = style;
            return style;
        }
    }
}
