using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using log4net;
using Brarovo.Framework.UI.Common;

namespace Brarovo.UI.Common.Helpers
{
    /// <summary>
    /// Excel automation by late binding: workbooks, sheets, number formats, fitting, captions and
    /// the merge of several workbooks into the first one. Indices are 1-based, as in Excel.
    /// </summary>
    public class ExcelHelper : OfficeHelper
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(ExcelHelper));

        private const string PROG_ID = "Excel.Application";
        private const int XL_LANDSCAPE = 2;
        private const int XL_OPEN_XML_WORKBOOK = 51;
        private const int XL_EXCEL8 = 56;
        private const int MAX_SHEET_NAME_LENGTH = 31;
        private const string INVALID_SHEET_NAME_CHARS = "[]:*?/\\";
        private const double CAPTION_FONT_SIZE = 14;

        public ExcelHelper(bool visible)
            : base(visible)
        {
        }

        protected override string ProgId
        {
            get { return PROG_ID; }
        }

        protected override string DocumentsCollection
        {
            get { return "Workbooks"; }
        }

        /// <summary>
        /// The culture the application gives its threads; the export thread takes it.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get { return CultureInfo.DefaultThreadCurrentCulture ?? CultureInfo.CurrentCulture; }
        }

        public static bool ExcelInstalled()
        {
            return IsInstalled(PROG_ID);
        }

        public static object GetFirstWorkbook(object appObj)
        {
            return WithProperty(appObj, "Workbooks", workbooks => ReflectionHelper.GetProperty(workbooks, "Item", 1));
        }

        public static object GetSheet(object workbook, int index)
        {
            return WithProperty(workbook, "Worksheets", sheets => ReflectionHelper.GetProperty(sheets, "Item", index));
        }

        /// <summary>
        /// Excel refuses a name longer than 31 characters, with any of []:*?/\ or quoted in
        /// apostrophes: such characters become '_' and the name is cut. An empty name is not set.
        /// </summary>
        public static void SetSheetName(object sheet, string name)
        {
            var sheetName = new string((name ?? string.Empty).Select(c => INVALID_SHEET_NAME_CHARS.IndexOf(c) >= 0 ? '_' : c).ToArray());
            if (sheetName.Length > MAX_SHEET_NAME_LENGTH)
                sheetName = sheetName.Substring(0, MAX_SHEET_NAME_LENGTH);
            sheetName = sheetName.Trim('\'');
            if (sheetName.Trim().Length > 0)
                ReflectionHelper.SetProperty(sheet, "Name", sheetName);
        }

        public static void SetColumnMask(object sheet, int column, string mask)
        {
            WithProperty(sheet, "Columns", column, range => ReflectionHelper.SetProperty(range, "NumberFormat", mask));
        }

        /// <summary>
        /// Number of the last used row.
        /// </summary>
        public static int GetSheetRowsCount(object sheet)
        {
            return WithProperty(sheet, "UsedRange", used => Convert.ToInt32(ReflectionHelper.GetProperty(used, "Row")) - 1
                + WithProperty(used, "Rows", Count));
        }

        public static void AutofitColumns(object appObj, object sheet)
        {
            WithProperty(sheet, "Columns", null, columns => Invoke(columns, "AutoFit"));
        }

        public static void AutofitRows(object appObj, object sheet)
        {
            WithProperty(sheet, "Rows", null, rows => Invoke(rows, "AutoFit"));
        }

        /// <summary>
        /// The sheet is printed one page wide and as many pages tall as it needs.
        /// </summary>
        public static void PerformAutoScale(object appObj, object sheet)
        {
            WithProperty(sheet, "PageSetup", null, pageSetup =>
            {
                ReflectionHelper.SetProperty(pageSetup, "Zoom", false);
                ReflectionHelper.SetProperty(pageSetup, "FitToPagesWide", 1);
                ReflectionHelper.SetProperty(pageSetup, "FitToPagesTall", false);
            });
        }

        /// <summary>
        /// Inserts rows above the table: the caption in bold, its details below it, then one empty row.
        /// </summary>
        public static void InsertCaption(object appObj, object sheet, string caption, IList<string> captionDetails)
        {
            var lines = new List<string> { caption };
            if (captionDetails != null)
                lines.AddRange(captionDetails);

            for (var i = 0; i <= lines.Count; i++)
                WithProperty(sheet, "Rows", 1, row => Invoke(row, "Insert"));

            for (var i = 0; i < lines.Count; i++)
            {
                var cell = ReflectionHelper.GetProperty(sheet, "Cells", i + 1, 1);
                try
                {
                    ReflectionHelper.SetProperty(cell, "Value", lines[i] ?? string.Empty);
                    if (i == 0)
                    {
                        WithProperty(cell, "Font", null, font =>
                        {
                            ReflectionHelper.SetProperty(font, "Bold", true);
                            ReflectionHelper.SetProperty(font, "Size", CAPTION_FONT_SIZE);
                        });
                    }
                }
                finally
                {
                    ReleaseComReference(ref cell);
                }
            }
        }

        /// <summary>
        /// Puts the sheets of every other open workbook after the sheets of the first one (copied,
        /// or moved when copySheets is false) and closes those workbooks without saving them.
        /// Excel renames a sheet whose name the first workbook already has.
        /// </summary>
        public static void MergeWorkbooks(object appObj, bool copySheets)
        {
            var workbooks = ReflectionHelper.GetProperty(appObj, "Workbooks");
            var first = ReflectionHelper.GetProperty(workbooks, "Item", 1);
            try
            {
                int count;
                while ((count = Count(workbooks)) > 1)
                {
                    var workbook = ReflectionHelper.GetProperty(workbooks, "Item", 2);
                    try
                    {
                        var sheetsCount = WithProperty(workbook, "Worksheets", Count);
                        for (var i = 1; i <= sheetsCount; i++)
                        {
                            var sheet = GetSheet(workbook, copySheets ? i : 1);
                            var last = GetSheet(first, WithProperty(first, "Worksheets", Count));
                            try
                            {
                                Invoke(sheet, copySheets ? "Copy" : "Move", Type.Missing, last);
                            }
                            finally
                            {
                                ReleaseComReference(ref last);
                                ReleaseComReference(ref sheet);
                            }
                        }
                        // Excel closes a workbook whose last sheet was moved out of it.
                        if (Count(workbooks) == count)
                            Invoke(workbook, "Close", false);
                    }
                    finally
                    {
                        ReleaseComReference(ref workbook);
                    }
                }
            }
            finally
            {
                ReleaseComReference(ref first);
                ReleaseComReference(ref workbooks);
            }
        }

        public static void ActivateFirstSheet(object appObj)
        {
            var workbook = GetFirstWorkbook(appObj);
            try
            {
                WithProperty(workbook, "Worksheets", 1, sheet => Invoke(sheet, "Activate"));
            }
            finally
            {
                ReleaseComReference(ref workbook);
            }
        }

        public static void SetUserControl(object appObj, bool value)
        {
            ReflectionHelper.SetProperty(appObj, "UserControl", value);
        }

        /// <summary>
        /// Lays out the first sheet of an exported file for printing: landscape, one page wide,
        /// columns fitted for a grid, the header and its details on top; saves it in its format and
        /// shows it in Excel when showExcel is set, else closes Excel. False when Excel is absent or
        /// fails, so that the caller opens the file another way.
        /// </summary>
        public static bool SetupPageByContent(string fileName, bool showExcel, bool isGridView, string header,
            string[] headerDetails, bool exportToXlsx)
        {
            if (!ExcelInstalled())
                return false;

            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var helper = new ExcelHelper(false);
            object appObj = null;
            try
            {
                appObj = helper.GetOfficeObject();
                SetScreenUpdating(appObj, false);
                SetUserControl(appObj, false);
                var workbook = helper.LoadFile(appObj, fileName, false);
                var sheet = GetSheet(workbook, 1);
                try
                {
                    if (isGridView)
                        AutofitColumns(appObj, sheet);
                    WithProperty(sheet, "PageSetup", null, pageSetup => ReflectionHelper.SetProperty(pageSetup, "Orientation", XL_LANDSCAPE));
                    PerformAutoScale(appObj, sheet);
                    if (!string.IsNullOrEmpty(header))
                    {
                        InsertCaption(appObj, sheet, header, headerDetails);
                        SetSheetName(sheet, header);
                    }
                    SaveAs(appObj, workbook, fileName, exportToXlsx ? XL_OPEN_XML_WORKBOOK : XL_EXCEL8);
                }
                finally
                {
                    ReleaseComReference(ref sheet);
                    ReleaseComReference(ref workbook);
                }
                SetUserControl(appObj, true);
                SetScreenUpdating(appObj, true);
                if (showExcel)
                {
                    SetObjectVisible(appObj, true);
                    ReleaseComReference(ref appObj);
                }
                else
                    helper.CloseOfficeObj(ref appObj);
                return true;
            }
            catch (Exception e)
            {
                LOG.Error("Page setup in Excel failed for " + fileName, e);
                try
                {
                    helper.CloseOfficeObj(ref appObj);
                }
                catch (Exception closeError)
                {
                    LOG.Warn("Excel not closed", closeError);
                }
                return false;
            }
            finally
            {
                helper.Dispose();
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Reads the property (indexed when index is not null), passes it on and releases it.
        /// </summary>
        private static void WithProperty(object owner, string property, object index, Action<object> action)
        {
            WithProperty(owner, property, value =>
            {
                if (index == null)
                    action(value);
                else
                    WithProperty(value, "Item", item => { action(item); return 0; }, index);
                return 0;
            });
        }

        private static T WithProperty<T>(object owner, string property, Func<object, T> func, params object[] args)
        {
            var value = ReflectionHelper.GetProperty(owner, property, args);
            try
            {
                return func(value);
            }
            finally
            {
                ReleaseComReference(ref value);
            }
        }

        private static int Count(object items)
        {
            return Convert.ToInt32(ReflectionHelper.GetProperty(items, "Count"));
        }
    }
}
