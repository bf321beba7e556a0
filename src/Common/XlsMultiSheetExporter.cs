/*
 * Writes a composite of several links to a single .xls file with one named worksheet per link.
 * Without Excel installed it just exports everything as a single-file export, and the sheet names
 * go unused. With Excel it puts each link on its own page and writes each page to a numbered file.
 * It then opens each file through Excel automation, renames its first sheet, merges the workbooks
 * and saves the result under the target name. Last, it deletes the numbered files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Helpers;

namespace Brarovo.UI.Common
{
    public class XlsMultiSheetExporter
    {
		/// <summary>
		/// Messages are logged under the DevExpressExcelExport category, not this class.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(DevExpressExcelExport));
		private readonly CompositeLink documentToExport;
        private readonly string fileName;
        private readonly string[] sheetNames;


        public XlsMultiSheetExporter(CompositeLink documentToExport, string fileName, string[] sheetNames)
        {
            this.documentToExport = documentToExport;
            this.fileName = fileName;
            this.sheetNames = sheetNames;
        }

        public void Export()
        {
	        if (!ExcelHelper.ExcelInstalled())
	        {
		        documentToExport.ExportToXls(fileName, new XlsExportOptions {ExportMode = XlsExportMode.SingleFile});
		        return;
	        }
			// One page per link makes DifferentFiles write one file per sheet, which the merge
			// step needs.
			documentToExport.CreatePageForEachLink();
			documentToExport.ExportToXls(fileName, new XlsExportOptions { ExportMode = XlsExportMode.DifferentFiles });
			// The file names are built here, not returned by the export, with one name for each
			// sheet name.
			var tempFileNames = GetTempFileNames(fileName, sheetNames.Count()).ToArray();
			MergeXlsFiles(fileName, tempFileNames, sheetNames);
			DeleteTempFiles(tempFileNames);
		}



        /// <summary>
        /// A failed delete is only logged as a warning, so leftover temp files never fail an export
        /// that has already been saved.
        /// </summary>
        private static void DeleteTempFiles(IEnumerable<string> tempFileNames)
        {
            foreach (string tempFileName in tempFileNames)
            {
                try
                {
                    File.Delete(tempFileName);
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Unable to delete file {0}: {1}", tempFileName, ex.Message);
                }
            }
        }

        /// <summary>
        /// Puts a one-based number before the extension: "C:\out\Report.xls" with 3 sheets gives
        /// Report1.xls, Report2.xls and Report3.xls in that folder. A name without an extension
        /// gets the number at its end.
        /// </summary>
        private static IEnumerable<string> GetTempFileNames(string fileName, int sheetCount)
        {
            string extension = Path.GetExtension(fileName) ?? string.Empty;
            string tempFileNameTemplate = fileName.Substring(0, fileName.Length - extension.Length) + "{0}" + extension;
            var tempFileNames = new List<string>();
            for (int i = 0; i < sheetCount; i++)
            {
                tempFileNames.Add(string.Format(tempFileNameTemplate, i + 1));
            }
            return tempFileNames;
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Не освобождать объекты несколько раз")]
        private static void MergeXlsFiles(string resultFileName, string[] sourceFileNames, string[] sheetNames)
        {
            // The thread culture is switched for all Excel automation and restored in the outer
            // finally, even if Excel fails.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); // Эксель может требовать, чтобы в системе был установлен определенный язык
            try
            {
	            var helper = new ExcelHelper(false);
	            object excelObject = null;
                try
                {
                    excelObject = helper.GetOfficeObject();
					OfficeHelper.SetScreenUpdating(excelObject, false);
					ExcelHelper.SetUserControl(excelObject, false);

                    // Renames the first sheet of each numbered file to the matching name, so
                    // sheetNames must be at least as long as sourceFileNames. Sheet and workbook
                    // COM references are released in finally.
                    for (int i = 0; i < sourceFileNames.Length; i++)
                    {
                        var workbook = helper.LoadFile(excelObject, sourceFileNames[i], false);
                        var sheet = ExcelHelper.GetSheet(workbook, 1);
                        try
                        {
                            ExcelHelper.SetSheetName(sheet, sheetNames[i]);
                        }
                        finally
                        {
                            OfficeHelper.ReleaseComReference(ref sheet);
                            OfficeHelper.ReleaseComReference(ref workbook);
                        }
                    }

                    // After the merge the first workbook holds all sheets; the first sheet is
                    // activated so the saved file opens on it.
                    ExcelHelper.MergeWorkbooks(excelObject, false);
                    ExcelHelper.ActivateFirstSheet(excelObject);

                    var resultWorkbook = ExcelHelper.GetFirstWorkbook(excelObject);
                    helper.SaveChanges(excelObject, resultWorkbook, resultFileName);
                    OfficeHelper.ReleaseComReference(ref resultWorkbook);

					// User control and screen updating are restored before Excel is closed.
					ExcelHelper.SetUserControl(excelObject, true);
					OfficeHelper.SetScreenUpdating(excelObject, true);

                    helper.CloseOfficeObj(ref excelObject);
                }
                catch (OperationCanceledException)
                {
                    // On cancellation the Excel instance is closed before the exception
                    // propagates.
                    helper.CloseOfficeObj(ref excelObject);
                    throw;
                }
                finally
                {
                    helper.Dispose();
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }
    }
}
