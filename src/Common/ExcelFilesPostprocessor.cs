/*
 * Opens the exported .xls files in Excel through COM helper classes and finishes them with number
 * masks, autofit, scaling, captions and caller-supplied workbook processors. It then merges them
 * into the first workbook, saves it, and either shows Excel or closes it. ProcessFiles drives
 * this: it builds masks from the grid view once, runs ProcessFile and ProcessSheet per file, then
 * calls MergeWorkbooks. Without Excel installed, the files can be opened through the system
 * instead. The thread culture is en-US for the duration of the Excel work.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using DevExpress.XtraGrid.Views.Grid;
using Brarovo.Framework.Common;
using Brarovo.Framework.Properties;
using Brarovo.UI.Common.Controls;
using Brarovo.UI.Common.Helpers;
using Brarovo.Framework.UI.Common;

namespace Brarovo.UI.Common
{
    internal static class ExcelFilesPostprocessor
    {
        #region ApplayColumnsMasks
        /// <summary>
        /// Formats the whole column in one call; this path is used when the sheet has no merged
        /// cells.
        /// </summary>
        private static void ApplayColumnMaskForFlatColumn(object sheet, KeyValuePair<int, string> maskDescriptor)
        {
            ExcelHelper.SetColumnMask(sheet, maskDescriptor.Key, maskDescriptor.Value);
        }

        /// <summary>
        /// Reports only on every 1000th row, and each mask gets an equal share. With 4 masks and
        /// 10000 rows, mask 2 at row 4000 reports 25*2 + round(4000*0.0025) = 60.
        /// </summary>
        private static void SetProgress(IProgressForm progress, int rowsInSheet, int masksCount, int curMaskIndex, int rowNum)
        {
            if (progress == null) return;
            if (rowNum % 1000 == 0)
            {
                var basePercent = 100 / masksCount;
                var rowPercent = 100.0 / rowsInSheet / masksCount;
                progress.SetProgress(basePercent * curMaskIndex + (int)Math.Round(rowNum * rowPercent));
            }
        }

        /// <summary>
        /// Walks the column cell by cell, so merged cells keep their format and only unmerged ones
        /// get the mask. Each cell's COM reference is released even if a property call throws.
        /// </summary>
        private static void ApplayColumnMaskForMergedColumn(object sheet, KeyValuePair<int, string> maskDescriptor, 
            int rowsInSheet, int masksCount, int curMaskIndex, IProgressForm progress)
        {
            for (var rowNum = 1; rowNum <= rowsInSheet; rowNum++)
            {
                object rng = null;
                try
                {
                    rng = ReflectionHelper.GetProperty(sheet, "Cells", new object[] { rowNum, maskDescriptor.Key });
                    var isMergedCell = (bool)ReflectionHelper.GetProperty(rng, "MergeCells", new object[0]);
                    if (!isMergedCell)
                        ReflectionHelper.SetProperty(rng, "NumberFormat", maskDescriptor.Value);

                    SetProgress(progress, rowsInSheet, masksCount, curMaskIndex, rowNum);
                }
                finally
                {
                    OfficeHelper.ReleaseComReference(ref rng);
                }
            }
        }

        /// <summary>
        /// Null or empty masks leave the sheet untouched. Progress is reset to 0 and finished at
        /// 100 only on the slower merged-cell path.
        /// </summary>
        private static void ApplayColumnsMasks(object sheet, ICollection<KeyValuePair<int, string>> masks, 
            bool mergedCellsPresent, IProgressForm progress)
        {
            if (masks == null || masks.Count == 0)
                return;

            int rowsInSheet = ExcelHelper.GetSheetRowsCount(sheet);

            if (mergedCellsPresent && progress != null)
                progress.SetProgress(0);

            int i = 0;
            foreach (var maskDescriptor in masks)
            {
                if (mergedCellsPresent)
                    ApplayColumnMaskForMergedColumn(sheet, maskDescriptor, rowsInSheet, masks.Count, i, progress);
                else
                    ApplayColumnMaskForFlatColumn(sheet, maskDescriptor);

                i++;
            }

            if (mergedCellsPresent && progress != null)
                progress.SetProgress(100);
        }
        #endregion

        /// <summary>
        /// Any exception from starting the process counts as failure, and the Process object is
        /// disposed either way.
        /// </summary>
        private static bool OpenXlsFileWithoutExcel(string fileName)
        {
            var proc = new Process { StartInfo = { FileName = fileName } };
            try
            {
                proc.Start();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                proc.Dispose();
            }
        }

        /// <summary>
        /// Tries every file and collects failures into one message: a header line added once, then
        /// each failed path indented. The folder helper runs only if something failed, and it
        /// receives the last failed file.
        /// </summary>
        public static void OpenXlsFilesWithoutExcel(IEnumerable<string> files)
        {
            var sb = new StringBuilder();
            var lastFile = string.Empty;
            foreach (var file in files)
            {
                if (OpenXlsFileWithoutExcel(file)) continue;
                if (sb.Length == 0)
                    sb.AppendLine(Resources.ExcelFilesPostprocessorFailedOpenFile);
                sb.AppendLine("  " + file);
                lastFile = file;
            }

            if (sb.Length != 0)
                OfficeHelper.OpenTempFolderBrarovo(null, sb.ToString(), lastFile);
        }

        /// <summary>
        /// Each mode flag is tested on its own, so any combination applies in this order. A caption
        /// is inserted only when fileIndex lies inside ReportsCaptions and that entry is non-empty.
        /// In that case ReportsCaptionDetails needs an entry at the same index, and the caption
        /// also becomes the sheet name.
        /// </summary>
        internal static void ProcessSheet(object appObj, object sheet, Dictionary<int, string> masks, bool mergedCellsPresent,
            int columnsCount, ExportParams exportParams, int fileIndex)
        {
            if ((exportParams.Modes & ExportModes.RestoreMasks) == ExportModes.RestoreMasks)
                ApplayColumnsMasks(sheet, masks, mergedCellsPresent, exportParams.Progress);

            if ((exportParams.Modes & ExportModes.HorzAutoFit) == ExportModes.HorzAutoFit)
                ExcelHelper.AutofitColumns(appObj, sheet);

            if ((exportParams.Modes & ExportModes.VertAutoFit) == ExportModes.VertAutoFit)
                ExcelHelper.AutofitRows(appObj, sheet);

            if ((exportParams.Modes & ExportModes.AutoScale) == ExportModes.AutoScale)
                ExcelHelper.PerformAutoScale(appObj, sheet);

            if (exportParams.ReportsCaptions != null && exportParams.ReportsCaptions.Count > 0 
                && fileIndex < exportParams.ReportsCaptions.Count
                && !string.IsNullOrEmpty(exportParams.ReportsCaptions[fileIndex]))
            {
                ExcelHelper.InsertCaption(appObj, sheet, exportParams.ReportsCaptions[fileIndex],
                    exportParams.ReportsCaptionDetails[fileIndex]);
                ExcelHelper.SetSheetName(sheet, exportParams.ReportsCaptions[fileIndex]);
            }
        }

        /// <summary>
        /// Works on the first sheet. fileIndex is the file's position in the list, which is how
        /// captions are matched to pages.
        /// </summary>
        private static void ProcessFile(string fileName, int fileIndex, OfficeHelper hlp, object appObj, Dictionary<int, string> masks,
            bool mergedCellsPresent, int columnsCount, ExportParams exportParams)
        {
            object workbook = hlp.LoadFile(appObj, fileName, false);
            object sheet = ExcelHelper.GetSheet(workbook, 1);
            try
            {
                ProcessSheet(appObj, sheet, masks, mergedCellsPresent, columnsCount, exportParams, fileIndex);

                ApplyAdditionalProcessors(appObj, workbook, exportParams);
            }
            finally
            {
                OfficeHelper.ReleaseComReference(ref sheet);
                OfficeHelper.ReleaseComReference(ref workbook);
            }
        }

        private static void ApplyAdditionalProcessors(object appObj, object workbook, ExportParams exportParams)
        {
            if (exportParams.AdditionalProcessors != null)
                exportParams.AdditionalProcessors.ForEach(processor => processor.ProcessSheet(appObj, workbook));
        }

        /// <summary>
        /// After Excel merges the workbooks, every file except the first is deleted, and deletion
        /// errors are ignored. The first file stays because ProcessFiles saves the merged result
        /// over it.
        /// </summary>
        internal static void MergeWorkbooks(IList<string> files, object appObj)
        {
            ExcelHelper.MergeWorkbooks(appObj, false);

            for (var i = 1; i < files.Count; i++)
            {
                try
                {
                    System.IO.File.Delete(files[i]);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Cancellation is checked before Excel is touched and before each file. The list must be
        /// non-empty when Excel is installed, since files[0] receives the save. Grouped columns in
        /// the view select the per-cell mask path.
        /// </summary>
        internal static void ProcessFiles(List<string> files, GridView view, ExportParams exportParams)
        {
            var token = exportParams.CancellationTokenSource.Token;
            token.ThrowIfCancellationRequested();

            if (!ExcelHelper.ExcelInstalled())
            {
                if ((exportParams.Modes & ExportModes.ShowExcel) == ExportModes.ShowExcel)
                    OpenXlsFilesWithoutExcel(files);
                return;
            }

            var masks = XtraMasksHelper.BuildExcelMasksForGridView(view);
            var mergedCellsPresent = view.GroupedColumns.Count > 0;
            var columnsCount = view.VisibleColumns.Count;

            // ReSharper disable LocalizableElement
            var curCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            var hlp = new ExcelHelper(false);
            object appObj = null;
            try
            {
                appObj = hlp.GetOfficeObject();

                // Screen updating and user control stay off while files are processed, and are
                // turned back on before Excel is shown or closed.
                OfficeHelper.SetScreenUpdating(appObj, false);
                ExcelHelper.SetUserControl(appObj, false);

                for (var i = 0; i < files.Count; i++)
                {
                    // Проверка не прервана ли операция
                    exportParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                    ProcessFile(files[i], i, hlp, appObj, masks, mergedCellsPresent, columnsCount, exportParams);
                }

                MergeWorkbooks(files, appObj);
                ExcelHelper.ActivateFirstSheet(appObj);

                object objWB = ExcelHelper.GetFirstWorkbook(appObj);
                hlp.SaveChanges(appObj, objWB, files[0]);
                OfficeHelper.ReleaseComReference(ref objWB);
                ExcelHelper.SetUserControl(appObj, true);

                OfficeHelper.SetScreenUpdating(appObj, true);
                // With ShowExcel, Excel stays open and only this reference is released; otherwise
                // the instance is closed. On cancellation the instance is closed before the
                // rethrow, while other exceptions only reach the finally block.
                if ((exportParams.Modes & ExportModes.ShowExcel) == ExportModes.ShowExcel)
                {
                    OfficeHelper.SetObjectVisible(appObj, true);
                    OfficeHelper.ReleaseComReference(ref appObj);
                }
                else
                    hlp.CloseOfficeObj(ref appObj);
            }
            catch (OperationCanceledException)
            {
                hlp.CloseOfficeObj(ref appObj);

                throw;
            }
            finally
            {
                hlp.Dispose();

                Thread.CurrentThread.CurrentCulture = curCulture;
            }
            // ReSharper restore LocalizableElement
        }
    }
}
