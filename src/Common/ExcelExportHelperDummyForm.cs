/*
 * Exports grid data to one or more .xls files through a hidden form that hosts a DevExpress grid,
 * then hands those files to ExcelFilesPostprocessor. Showing the form raises Load, which calls
 * DoExport. DoExport attaches the caller's handlers, restores layout, column tags and formats,
 * then binds each data list in turn. For each list, ExportPageDescriptorsBuilder splits the rows
 * into ranges and InnerExportToExcel writes one file per range, using a shared name list so no
 * name repeats. The form closes itself when DoExport ends, whether it succeeds or throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraExport;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.BandedGrid;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Controls;
using Brarovo.Windows.Forms.Controls.BrarovoGrid;
using Screen = System.Windows.Forms.Screen;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Форма, создающая view csv-таблицы с данными для последующей
    /// конвертации в Excel
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = 
                     "Complicated functionality, needs a lot of 3rd-party components to be used")]
    internal class ExcelExportHelperDummyForm : Form
    {
        /// <summary>
        /// Upper bound in pixels for a widened column: a best fit of 480 plus the 50 delta gives
        /// 530, which is cut to 500.
        /// </summary>
        private const int MAX_BESTFIT_WIDTH = 500;
        private const int EXCEL_FONT_SHIFT_DELTA = 50;
        /// <summary>
        /// InnerExportToExcel sets descrInd, descrCount and positionsForDescriptor, and
        /// ExportProgressHandler reads them to place one file's progress inside the overall 0..100
        /// range.
        /// </summary>
        private int descrInd;
        private int descrCount;
        private int positionsForDescriptor;
        private readonly IContainer components;
        private BrarovoGridView gridExportDummyView;
        internal GridControl gridExportDummy;

        public ExcelExportHelperDummyForm(ExportParams exportParams)
        {
            if (exportParams == null)
                throw new BrarovoException("Export params must be defined");

            ExportParams = exportParams;

            InitializeComponent();
        }

        /// <summary>
        /// Once ExportParams is dropped here, a later DoExport call throws its internal-error
        /// exception.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                ExportParams = null;
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void excelExportHelperDummyForm_Load(object sender, EventArgs e)
        {
            // The form takes the full primary-screen size before the export runs. The export
            // starts only when the form is shown, not when it is constructed.
            Width = Screen.PrimaryScreen.Bounds.Width;
            Height = Screen.PrimaryScreen.Bounds.Height;

            DoExport();
        }

        /// <summary>
        /// Параметры выгрузки
        /// </summary>
        internal ExportParams ExportParams
        {
            get;
            private set;
        }

        #region Excel dependent methods

        /// <summary>
        /// Finds a free suffix by recursion and returns it through the ref argument. Null means the
        /// bare name is free; otherwise _1, _2 and so on are tried. For example, if x.xls and
        /// x.xls_1 are taken, fileIndex ends at 2.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "VB")]
        private static void GetFileIndex(ICollection<string> generatedFilesNames, string fileName, ref int? fileIndex)
        {
            string fileNameWithIndex = fileIndex == null ? fileName : 
                                               fileName + "_" + fileIndex.Value;

            if (generatedFilesNames.Contains(fileNameWithIndex)) {
                fileIndex = fileIndex == null ? 1 : fileIndex.Value + 1;
                GetFileIndex(generatedFilesNames, fileName, ref fileIndex);
            }
        }

        /// <summary>
        /// Page -1 keeps the base name, and any other page inserts _page before the extension, so
        /// x.xls with page 2 becomes x_2.xls. A name already in the list gets _n after the
        /// extension, so a second single-page data list also maps to x.xls and becomes x.xls_1. The
        /// chosen name is added to the list, so one list must serve a whole export.
        /// </summary>
        private static string GenerateNextFileName(string baseFileName, int page, ICollection<string> generatedFilesNames)
        {
            string newFileName;
            if (page != -1) {
                var dir = System.IO.Path.GetDirectoryName(baseFileName);
                var name = System.IO.Path.GetFileNameWithoutExtension(baseFileName);
                var ext = System.IO.Path.GetExtension(baseFileName);
                newFileName = System.IO.Path.Combine(dir, name + "_" + page + ext);
            } else {
                newFileName = baseFileName;
            }

            int? fileIndex = null;
            GetFileIndex(generatedFilesNames, newFileName, ref fileIndex);

            newFileName = fileIndex == null ? newFileName : 
                                  newFileName + "_" + fileIndex.Value;

            generatedFilesNames.Add(newFileName);

            return newFileName;
        }
        #endregion

        /// <summary>
        /// Starts at -1 so the first progress event is always handled; repeated events at the same
        /// position are skipped.
        /// </summary>
        private int curProgressPosition = -1;

        /// <summary>
        /// Cancellation is checked only when the position changes. The non-Export phase fills 0..75
        /// as position/4*3 with integer division, and the Export phase fills 75..100 as 75 +
        /// position/4. This value is then split among the files: with 2 descriptors, descriptor 1
        /// in the Export phase at position 40 gives 50 + 85/2 = 92.
        /// </summary>
        private void ExportProgressHandler(object sender, ProgressEventArgs e)
        {
            if (ExportParams.Progress == null)
                return;
            if (curProgressPosition != e.Position) {
                ExportParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                curProgressPosition = e.Position;
                int phaseTotalProgress = e.Phase == ExportPhase.Export ? 100 / 4 * 3 + curProgressPosition / 4 :
                                                                         curProgressPosition / 4 * 3;
                int totalProgress = descrInd * positionsForDescriptor + phaseTotalProgress / descrCount;
                ExportParams.Progress.SetProgress(totalProgress);
            }
        }

        private void InnerExportToExcel(ICollection<string> generatedFilesNames)
        {
            if (ExportParams.Progress != null)
                ExportParams.Progress.SetProgress(0);

            var view = gridExportDummy.MainView as GridView;
            if (view == null)
                return;

            ExportMode exportMode;
            var descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, ExportParams, out exportMode);
            // Forcing descrCount to at least 1 keeps the progress divisions away from zero.
            // positionsForDescriptor is each file's slice, for example 33 for three descriptors.
            descrCount = descriptors.Count == 0 ? 1 : descriptors.Count;
            positionsForDescriptor = 100 / descrCount;

            descrInd = 0;
            foreach (var descr in descriptors) {
                // Проверка, есть ли прерывание
                ExportParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                // A single descriptor keeps the base name, while several descriptors get page
                // suffixes 0, 1, 2 and so on.
                var fileName = GenerateNextFileName(ExportParams.ExportFileName,
                                                    descriptors.Count == 1 ? -1 : descrInd, generatedFilesNames);

                view.ClearSelection();
                descr.SelectRows(view);
                // In Simple mode the whole view is exported regardless of selection. The paging
                // modes export only the range that SelectRows just selected, which is why the
                // selection is cleared first.
                view.OptionsPrint.PrintSelectedRowsOnly = exportMode != ExportMode.Simple;
                if (ExcelExportHelper.ExpandDetails) //< RIQ-975
                {
                  view.OptionsPrint.ExpandAllDetails = true;
                  view.OptionsPrint.PrintDetails = true;
                }

                view.OptionsPrint.PrintHorzLines = true;
                view.OptionsPrint.PrintVertLines = true;
                view.OptionsPrint.ShowPrintExportProgress = false;
                view.OptionsPrint.UsePrintStyles = false;

                var link = view.CreateExportLink(new ExportXlsProvider(fileName));
                link.Progress += ExportProgressHandler;
                link.ExportTo(true);
                descrInd++;
            }
        }

        internal void DoExport()
        {
            if (ExportParams == null)
                throw new BrarovoException("Internal error: not defined ExportParams");

            try
            {
                if (ExportParams.IsBandedGridView)
                {
                    var bandedView = new BandedGridView(gridExportDummy);
                    gridExportDummy.ViewCollection.Add(bandedView);
                    gridExportDummy.MainView = bandedView;
                }

                var view = gridExportDummy.MainView as GridView;
                if (view == null)
                    return;

                // Назначение внешних параметров в экспорт
                if (ExportParams.CustomSortDelegate != null)
                    view.CustomColumnSort += ExportParams.CustomSortDelegate;

                if (ExportParams.UnboundDataDelegate != null)
                    view.CustomUnboundColumnData += ExportParams.UnboundDataDelegate;

                if (ExportParams.CellStyleDelegate != null)
                    view.RowCellStyle += ExportParams.CellStyleDelegate;

                if (ExportParams.CustomSummaryDelegate != null)
                    view.CustomSummaryCalculate += ExportParams.CustomSummaryDelegate;

                if (ExportParams.CustomColumnDisplayTextDelegate != null)
                    view.CustomColumnDisplayText += ExportParams.CustomColumnDisplayTextDelegate;

                if (ExportParams.LayoutSettings != null)
                    view.RestoreLayoutFromStream(ExportParams.LayoutSettings, OptionsLayoutBase.FullLayout);

                // This loop runs after the layout restore, so tags and format providers are
                // matched by name on the columns the restored layout leaves. Both dictionaries
                // must be set, because they are read without a null check.
                foreach (GridColumn column in view.Columns)
                {
                    object tag;
                    if (ExportParams.ColumnsTags.TryGetValue(column.Name, out tag))
                        column.Tag = tag;

                    IFormatProvider formatProvider;
                    if (ExportParams.ColumnsFormatProviders.TryGetValue(column.Name, out formatProvider))
                        column.DisplayFormat.Format = formatProvider;
                }

                // The same name list serves every data list, so files from later lists never reuse
                // an earlier name.
                var generatedFilesNames = new List<string>();
                foreach (IList data in ExportParams.GridData) {
                    gridExportDummy.DataSource = data;
                    view.OptionsView.ColumnAutoWidth = false;

                    #region Установка шрифта на каждую колонку чтобы отсекалось
                    // Excel всегда использует шрифт для расчета ColumnWidth более жирный чем здесь
                    foreach (GridColumn column in view.Columns) {
                        if (column.Visible) {
                            int curWidth = column.Width;
                            // Устанавливаем ColumnWidth чтобы был переносы в Excel
                            int newWidth = column.GetBestWidth() + EXCEL_FONT_SHIFT_DELTA;
                            // A zero width is left alone, and columns only grow. Current 100 with
                            // best fit 120 becomes 170; current 200 with best fit 120 stays 200.
                            if (curWidth != 0 && newWidth > curWidth)
                                column.Width = Math.Min(newWidth, MAX_BESTFIT_WIDTH);
                        }
                    }
                    #endregion
 
                    // Groups are expanded before descriptors are built, and MultiSelect lets
                    // SelectRows select a whole range.
                    view.ExpandAllGroups();
                    view.OptionsSelection.MultiSelect = true;
                    InnerExportToExcel(generatedFilesNames);
                }

                gridExportDummy.DataSource = null;
 
                // Чистим все параметры и возвращаем view в прежнее состояние
                if (ExportParams.CustomSortDelegate != null)
                    view.CustomColumnSort -= ExportParams.CustomSortDelegate;

                if (ExportParams.UnboundDataDelegate != null)
                    view.CustomUnboundColumnData -= ExportParams.UnboundDataDelegate;

                if (ExportParams.CellStyleDelegate != null)
                    view.RowCellStyle -= ExportParams.CellStyleDelegate;

                if (ExportParams.CustomSummaryDelegate != null)
                    view.CustomSummaryCalculate -= ExportParams.CustomSummaryDelegate;

                if (ExportParams.CustomColumnDisplayTextDelegate != null)
                    view.CustomColumnDisplayText -= ExportParams.CustomColumnDisplayTextDelegate;

                ExcelFilesPostprocessor.ProcessFiles(generatedFilesNames, view, ExportParams);
                
                ExportParams.ExportedFilesName = generatedFilesNames;
                if (ExportParams.Progress != null) {
                    ExportParams.Progress.SetProgress(100);
                    ExportParams.Progress.CloseProgress();
                }
            } catch (Exception) {
                if (ExportParams.Progress != null)
                    ExportParams.Progress.CloseProgress();
                throw;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Builds one grid whose main view is a BrarovoGridView with copy, cut and paste off and
        /// multi-selection on. The form stays out of the taskbar, and its Load handler starts the
        /// export.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ExcelExportHelperDummyForm));
            gridExportDummy = new GridControl();
            gridExportDummyView = new BrarovoGridView();
            ((ISupportInitialize)gridExportDummy).BeginInit();
            ((ISupportInitialize)gridExportDummyView).BeginInit();
            SuspendLayout();
            // 
            // gridExportDummy
            // 
            resources.ApplyResources(gridExportDummy, "gridExportDummy");
            gridExportDummy.MainView = gridExportDummyView;
            gridExportDummy.Name = "gridExportDummy";
            gridExportDummy.ViewCollection.AddRange(new BaseView[] { gridExportDummyView });
            // 
            // gridExportDummyView
            // 
            gridExportDummyView.AllowCopy = false;
            gridExportDummyView.AllowCut = false;
            gridExportDummyView.AllowPaste = false;
            gridExportDummyView.GridControl = gridExportDummy;
            gridExportDummyView.Name = "gridExportDummyView";
            gridExportDummyView.OptionsSelection.MultiSelect = true;
            // 
            // ExcelExportHelperDummyForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gridExportDummy);
            Name = "ExcelExportHelperDummyForm";
            ShowInTaskbar = false;
            Load += excelExportHelperDummyForm_Load;
            ((ISupportInitialize)gridExportDummy).EndInit();
            ((ISupportInitialize)gridExportDummyView).EndInit();
            ResumeLayout(false);
        }
    }
}
