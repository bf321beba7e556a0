/*
 * Exports data to Excel workbooks. Export picks one of two routes: a grid route for a GridControl
 * whose default view is a GridView, or a printing-system route for everything else or when
 * Ctrl+Shift is held. On the grid route, ExportToExcel captures the view's layout, column tags,
 * format providers and event handlers into an ExportParams. It then runs ExportTask on a separate
 * thread that hosts its own message loop, while an optional progress dialog on the calling thread
 * can cancel it. Extra grids are exported to separate files. If Excel is installed, those files
 * are merged into the main file through Excel automation; otherwise they are opened without Excel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using log4net;
using Brarovo.UI.Common.Controls;
using Brarovo.UI.Common.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Properties;
using Brarovo.Framework.UI.Common;

namespace Brarovo.UI.Common
{
    public static class ExcelExportHelper
    {
        public static bool ExpandDetails = true;
        private static readonly ILog LOG = LogManager.GetLogger(typeof(ExcelExportHelper));

        /// <summary>
        /// Returns null when there are no sheets or no visible columns. Otherwise it blocks the
        /// caller until the background export finishes or is cancelled, and returns the file names
        /// recorded in prms during the export.
        /// </summary>
        private static IList<string> ExportToExcel(ExcelExportParams parameters, GridView view, ExportModes modes)
        {
            if (parameters.Sheets == null || parameters.Sheets.IsEmpty() || view.VisibleColumns.Count == 0)
            {
                return null;
            }

            // These three lists are built in the same order as Sheets, so entry i of each list
            // describes the same sheet.
            List<IList> gridData = parameters.Sheets.Select(sheet => sheet.Data).ToList();
            List<string> reportsCaptions = parameters.Sheets.Select(sheet => sheet.Caption).ToList();
            List<IList<string>> reportsCaptionDetails = parameters.Sheets.Select(sheet => sheet.CaptionDetails).ToList();

            MemoryStream layoutSettings = null;
            var columnsTags = new Dictionary<string, object>();
            var columnsFormatProviders = new Dictionary<string, IFormatProvider>();
            if (view != null)
            {
                // The layout is saved as a full layout and rewound to position 0, so the export
                // thread can read it from the start. It is disposed in the finally block below.
                layoutSettings = new MemoryStream(1024);
                view.SaveLayoutToStream(layoutSettings, OptionsLayoutBase.FullLayout);
                layoutSettings.Position = 0;

                foreach (GridColumn column in view.Columns)
                {
                    // Tags and display format providers are keyed by column Name, so each column's
                    // later entry overwrites an earlier one with the same name.
                    columnsTags[column.Name] = column.Tag;
                    columnsFormatProviders[column.Name] = column.DisplayFormat.Format;
                }
            }

            int selectedRowInd = int.MinValue;
            // Selected-only export is kept only when the view has grouped columns. In every other
            // case the SelectedOnly flag is stripped from Modes below, and SelectedRowInd stays
            // int.MinValue.
            bool selectedRows = ((modes & ExportModes.SelectedOnly) == ExportModes.SelectedOnly) && view != null && view.GroupedColumns.Count > 0;
            if (selectedRows)
            {
                int[] selectedRowInds = view.GetSelectedRows();
                selectedRows = selectedRowInds != null;
                if (selectedRows)
                {
                    // Only the first selected row handle is passed on.
                    selectedRowInd = selectedRowInds[0];
                }
            }

            ProgressBarForm progressForm = parameters.ShowProgressForm ? new ProgressBarForm() : null;
            
            CancellationTokenSource source = new CancellationTokenSource();
            // Every handler is read from the view's private event list by reflection. A handler
            // that has no subscribers, or whose key field is not found, ends up as null.
            ExportParams prms = new ExportParams
                                    {
                                        LayoutSettings = layoutSettings,
                                        CancellationTokenSource = source,
                                        IsBandedGridView = (view is BandedGridView),
                                        GridData = gridData,
                                        ReportsCaptions = reportsCaptions,
                                        ReportsCaptionDetails = reportsCaptionDetails,
                                        ExportFileName = parameters.GetFileName(),
                                        Modes = selectedRows ? modes : (modes & ~ExportModes.SelectedOnly),
                                        SelectedRowInd = selectedRowInd,
                                        Progress = progressForm,
                                        CustomSortDelegate = GetEventDelegate(view, "customColumnSort") as CustomColumnSortEventHandler,
                                        UnboundDataDelegate = GetEventDelegate(view, "customUnboundColumnData") as CustomColumnDataEventHandler,
                                        CellStyleDelegate = GetEventDelegate(view, "rowCellStyle") as RowCellStyleEventHandler,
                                        CustomSummaryDelegate = GetEventDelegate(view, "customSummaryCalculate") as CustomSummaryEventHandler,
                                        CustomColumnDisplayTextDelegate = GetEventDelegate(view, "customColumnDisplayText") as CustomColumnDisplayTextEventHandler,
                                        ColumnsTags = columnsTags,
                                        ColumnsFormatProviders = columnsFormatProviders,
                                        AdditionalProcessors = parameters.AdditionalProcessors
                                    };
            // The token lets the progress dialog's cancel reach the task. Every task started by
            // this factory runs on the shared exportTaskScheduler.
            var taskFactory = new TaskFactory(source.Token, TaskCreationOptions.LongRunning, TaskContinuationOptions.LongRunning,
                                              exportTaskScheduler);

            try
            {
                var exportTask = taskFactory.StartNew(() => ExportTask(prms));
                // ShowDialog runs a modal loop on the calling thread until the progress form
                // closes. A Cancel result only signals the token; Wait still blocks until the
                // export thread ends.
                if (progressForm != null &&
                    progressForm.ShowDialog(parameters.Owner) == DialogResult.Cancel)
                {
                    source.Cancel();
                }
                // Wait wraps any failure of the task in an AggregateException.
                exportTask.Wait();
                if (progressForm != null)
                {
                    progressForm.CloseProgress();
                }
                
            }
            catch (AggregateException e)
            {
                // The exception is swallowed only when it holds a single inner exception whose
                // type derives from OperationCanceledException, such as TaskCanceledException. The
                // method then returns whatever file names prms holds. Any other case is rethrown.
                if (e.InnerExceptions.Count > 1 || !e.InnerExceptions[0].GetType().IsSubclassOf(typeof(OperationCanceledException)))
                {
                    throw;
                }
            }
            finally
            {
                if (layoutSettings != null)
                {
                    layoutSettings.Dispose();
                }

                if (progressForm != null)
                {
                    progressForm.Dispose();
                }

                // Under Mono the export thread's Application.ExitThread posts a quit to this thread;
                // handled here, it ends no later dialog.
                Application.DoEvents();
            }

            return prms.ExportedFilesName;
        }

        /// <summary>
        /// Names the file after the current tab's caption plus the default extension. If reading
        /// the caption throws, a fresh GUID is used instead. The result is normalised into the
        /// application's temp folder.
        /// </summary>
        public static string GetExportFileName()
        {
            string fileName;
            try
            {
                fileName = TabManager.INSTANCE.GetTabCaption(TabManager.INSTANCE.GetCurrentTabId()) + Resources.ExcelExportControlDefaultExcelFileExtension;
            }
            catch
            {
                fileName = GuidGenerator.Next() + Resources.ExcelExportControlDefaultExcelFileExtension;
            }
            return OfficeHelper.GetNormalizeFilePath(OfficeHelper.TEMP_FOLDER_BRAROVO, fileName);
        }

        /// <summary>
        /// Searches for a static non-public field with this name, first on the type and then up the
        /// base-type chain. It returns null once the chain runs past System.Object.
        /// </summary>
        private static FieldInfo GetKeyObjectField(Type type, string keyName)
        {
            if (type == null)
            {
                return null;
            }
            FieldInfo info = type.GetField(keyName, BindingFlags.Static | BindingFlags.NonPublic);
            return info ?? GetKeyObjectField(type.BaseType, keyName);
        }

        /// <summary>
        /// The static field's value is the key under which the component stores the handler in its
        /// protected Events list. Indexing that EventHandlerList returns the combined delegate, or
        /// null if nothing is subscribed.
        /// </summary>
        private static object GetEventDelegate(Component cmp, string keyName)
        {
            Type objectType = cmp.GetType();
            FieldInfo info = GetKeyObjectField(objectType, keyName);
            if (info == null)
            {
                return null;
            }
            object objectValue = info.GetValue(cmp);
            var eventsHandlerList = (EventHandlerList)objectType.InvokeMember("Events", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, cmp, null);
            return eventsHandlerList[objectValue];
        }

        /// <summary>
        /// Runs on the export thread. Any exception raised inside the message loop is captured by
        /// the ThreadException handler and rethrown after Application.Run returns, so the task
        /// faults and ExportToExcel sees the failure.
        /// </summary>
        private static void ExportTask(ExportParams exportParam)
        {
            Exception unhandledException = null;

            ThreadExceptionEventHandler exceptionHandler =
                (sender, e) => { unhandledException = e.Exception; };

            Application.ThreadException += exceptionHandler;

            // The true argument limits the CatchException mode to this thread. Without it, loop
            // exceptions would not be routed to the handler above.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);

            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ExcelHelper.CurrentCulture;

            try
            {
                // Stops a WindowsFormsSynchronizationContext from being installed on this thread
                // when the dummy form is created.
                WindowsFormsSynchronizationContext.AutoInstall = false; // дедлок без этого
                Application.Run(new ExcelExportHelperDummyForm(exportParam));
                if (unhandledException != null)
                {
                    throw unhandledException;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                // On a failure that is not a cancellation, the progress form is closed. This ends
                // the ShowDialog call on the calling thread, which can then observe the exception
                // through Wait.
                if (exportParam.Progress != null)
                {
                    exportParam.Progress.CloseProgress();
                }
                throw;
            }
            finally
            {
                // The handler is removed before ExitThread so it cannot capture exceptions from
                // later message loops on this thread.
                Application.ThreadException -= exceptionHandler;
                Application.ExitThread();
            }
        }

        private static void PerformGridExport(ExcelExportParams parameters, GridView view)
        {
            // A grid wider than the limit gets a warning, and nothing is exported.
            if (view.VisibleColumns.Count > 256) // Excel 2003 maximum column limit
            {
                GuiUtil.ShowWarningMessage(parameters.Owner, Resources.ExcelExportControlMaxColumnErrorMessage);
                return;
            }

            // For example, with no extra grids and the progress form shown, the mode is Default
            // and an empty result produces the no-data error. With extra grids, or with no
            // progress form, the auto-fit and scale flags are used and an empty result returns
            // silently.
            bool addDataToDefault = !parameters.HasAdditionalDataSources && parameters.ShowProgressForm;
            // The mode depends only on whether extra grids are merged and whether progress is
            // shown.
            ExportModes exportMode = addDataToDefault ? ExportModes.Default
                : ExportModes.RestoreMasks | ExportModes.HorzAutoFit | ExportModes.VertAutoFit | ExportModes.AutoScale;

            // When the caller supplied no sheets, a single sheet is built from the view's visible
            // rows, the header and the header details.
            if (parameters.Sheets == null)
            {
                parameters.Sheets = EnumerableExtensions.AsSequence(new ExcelSheetInfo
                {
                    Data = GetVisibleData(view, parameters.Filter),
                    Caption = parameters.GetHeader(),
                    CaptionDetails = parameters.HeaderDetails
                });
            }
            
            IList<string> fileNames = ExportToExcel(parameters, view, exportMode);
            if (fileNames == null || fileNames.Count == 0)
            {
                if (addDataToDefault)
                {
                    GuiUtil.ShowErrorMessage(parameters.Owner, Resources.ExcelExportControlNoDataForExport);
                }
                return;
            }

            if (!parameters.HasAdditionalDataSources)
            {
                return;
            }

            // The merged list starts with the last file from the main export. Because the merged
            // workbook is saved to allfileNames[0], that file becomes the final output.
            List<string> allfileNames = new List<string> { fileNames[fileNames.Count - 1] };
            int num = 0;
            foreach (GridView gridView in parameters.AdditionalDataSources)
            {
                // Numbering starts at 1 for the first extra grid. If an extra export returns null,
                // that grid is left out of the merge.
                var additionalFileName = GetAdditionalFileName(++num);
                ExcelExportParams excelParam = new ExcelExportParams
                                                   {
                                                       FileName = additionalFileName,
                                                       Sheets = EnumerableExtensions.AsSequence(new ExcelSheetInfo
                                                       {
                                                           Data = GetVisibleData(gridView, parameters.Filter),
                                                           Caption = string.Empty
                                                       })
                                                   };

                fileNames = ExportToExcel(excelParam, gridView, ExportModes.RestoreMasks | ExportModes.HorzAutoFit | ExportModes.VertAutoFit | ExportModes.AutoScale);
                if (fileNames != null)
                {
                    allfileNames.AddRange(fileNames);
                }
            }

            if (!ExcelHelper.ExcelInstalled())
            {
                ExcelFilesPostprocessor.OpenXlsFilesWithoutExcel(allfileNames);
                return;
            }

            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); //needed for MergeWorkbooks 
            // The curly-brace block below only scopes excelAppObj. Screen updating and user
            // control are turned off while the files are loaded and merged, then turned back on
            // before Excel is made visible.
            ExcelHelper excelHelper = new ExcelHelper(false);
            {
                object excelAppObj = null;
                try
                {
                    excelAppObj = excelHelper.GetOfficeObject();
                    OfficeHelper.SetScreenUpdating(excelAppObj, false);
                    ExcelHelper.SetUserControl(excelAppObj, false);
                    foreach (string fileName in allfileNames)
                    {
                        // Each loaded workbook's COM reference is released straight away. The
                        // workbooks stay open inside the Excel instance for MergeWorkbooks.
                        var workbook = excelHelper.LoadFile(excelAppObj, fileName, false);
                        OfficeHelper.ReleaseComReference(ref workbook);
                    }

                    ExcelHelper.MergeWorkbooks(excelAppObj, true);
                    ExcelHelper.ActivateFirstSheet(excelAppObj);

                    object workbook1 = ExcelHelper.GetFirstWorkbook(excelAppObj);
                    excelHelper.SaveChanges(excelAppObj, workbook1, allfileNames[0]);
                    OfficeHelper.ReleaseComReference(ref workbook1);

                    ExcelHelper.SetUserControl(excelAppObj, true);
                    OfficeHelper.SetScreenUpdating(excelAppObj, true);
                    OfficeHelper.SetObjectVisible(excelAppObj, true);
                    OfficeHelper.ReleaseComReference(ref excelAppObj);
                }
                catch (ThreadAbortException)
                {
                    excelHelper.CloseOfficeObj(ref excelAppObj);
                }
                finally
                {
                    excelHelper.Dispose();
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }
        }

        /// <summary>
        /// Returns an empty List&lt;object&gt; when the view has no IList data source. Otherwise
        /// the filtering below is lazy and only runs when the result list is filled.
        /// </summary>
        private static IList GetVisibleData(GridView view, Func<Object, bool> Filter)
        {
            if (view == null || view.DataSource == null || !(view.DataSource is IList))
            {
                return new List<object>();
            }

            IList localDataSource = (IList)view.DataSource;
            // An item is kept when its index in the source maps to a row handle above -1, that is,
            // a row the view currently holds, and when it also passes the caller's Filter, if one
            // was given.
            var restrictedLocalData = localDataSource.Cast<object>().Where(data => view.GetRowHandle(localDataSource.IndexOf(data)) > (-1)
                && (Filter == null || Filter(data))
            );

            Type viewType = view.DataSource.GetType();
            // A generic source such as List<Order> yields a new List<Order>, so the element type
            // is kept. A non-generic source yields a List<object>.
            if (viewType.IsGenericType)
            {
                Type restrictedLocalDataType = typeof(List<>).MakeGenericType(viewType.GetGenericArguments());
                var typedRestrictedLocalData = (IList)Activator.CreateInstance(restrictedLocalDataType);
                restrictedLocalData.ForEach(c => typedRestrictedLocalData.Add(c));
                return typedRestrictedLocalData;
            }
            else
            {
                return restrictedLocalData.ToList();
            }
        }

        /// <summary>
        /// Without Excel, extra files sit beside the main one with a counter before the extension.
        /// For example, Report.xls with num 2 becomes Report(2).xls. With Excel, a temp path from
        /// Path.GetTempFileName is used instead.
        /// </summary>
        private static string GetAdditionalFileName(int num)
        {
            string fileName = GetExportFileName();
            string withoutExt = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);
            string dir = Path.GetDirectoryName(fileName);

            if (!ExcelHelper.ExcelInstalled())
            {
                return Path.Combine(dir, string.Format("{0}({1}){2}", withoutExt, num, ext));
            }

            return Path.GetTempFileName();
        }

        /// <summary>
        /// Prints the DataSource component through a DevExpress PrintableComponentLink, landscape
        /// with margins of 10, then exports it to XLSX or XLS. With the TextExportMode flag, cells
        /// are written as display text rather than values.
        /// </summary>
        private static void PerformDefaultExport(ExcelExportParams parameters, bool isGridView)
        {
            string fileName = parameters.GetFileName();

            PrintableComponentLink link = new PrintableComponentLink(new PrintingSystem())
            {
                Component = parameters.DataSource,

                // Specify link's properties:
                Margins = new Margins(10, 10, 10, 10),
                Landscape = true
            };

            link.CreateDocument();
            try
            {
                if (parameters.ExportToXlsx)
                {
                    link.PrintingSystem.ExportToXlsx(fileName, new XlsxExportOptions { TextExportMode = parameters.TextExportMode ? TextExportMode.Text : TextExportMode.Value });
                }
                else
                {
                    link.PrintingSystem.ExportToXls(fileName, new XlsExportOptions { TextExportMode = parameters.TextExportMode ? TextExportMode.Text : TextExportMode.Value });
                }
            }
            catch (Exception exc)
            {
                // The error is logged and shown to the user, and page setup is skipped. The
                // finally block disposes the printing system and the link whether or not the
                // export succeeded.
                if (LOG.IsErrorEnabled)
                {
                    LOG.Error(exc);
                }
                GuiUtil.ShowErrorMessage(parameters.Owner, Resources.ExcelExportControlDefaultExportErrorMessage);
                return;
            }
            finally
            {
                link.PrintingSystem.Dispose();
                link.Dispose();
            }

            // When SetupPageByContent returns false, the exported file is opened without Excel.
            if (ExcelHelper.SetupPageByContent(fileName, true, isGridView, parameters.Header, parameters.HeaderDetails.ToArray(), parameters.ExportToXlsx))
            {
                return;
            }

            ExcelFilesPostprocessor.OpenXlsFilesWithoutExcel(new[] { fileName });
        }

        /// <summary>
        /// The temp folder is created first, because both routes write into it.
        /// </summary>
        public static void Export(ExcelExportParams parameters)
        {
            OfficeHelper.CreateTempFolderBrarovo();

            GridControl gc = parameters.DataSource as GridControl;
            GridView gv = gc == null ? null : gc.DefaultView as GridView;
            // Holding Ctrl+Shift, or setting UseDefaultExport, sends a grid through the
            // printing-system route. Its page setup is then still treated as a grid, because
            // isGridView is passed as true.
            if (gv != null && !CtrlShiftPressed() && !parameters.UseDefaultExport)
            {
                PerformGridExport(parameters, gv);
            }
            else
            {
                PerformDefaultExport(parameters, gv != null);
            }
        }

        private static bool CtrlShiftPressed()
        {
            return (Control.ModifierKeys & Keys.Shift) == Keys.Shift  &&
                   (Control.ModifierKeys & Keys.Control) == Keys.Control;
        }

        /// <summary>
        /// A single scheduler instance is shared by every export started through ExportToExcel.
        /// </summary>
        private static readonly ThreadPerTaskScheduler exportTaskScheduler = new ThreadPerTaskScheduler();
    }
}
