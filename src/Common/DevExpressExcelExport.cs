/*
 * Exports a DevExpress grid, or another printable source, to an .xls or .xlsx file and then opens
 * the written file. The constructor checks the parameters, fixes the target file name and, when
 * the source is a GridControl, keeps its main GridView. Export creates the target folder and then
 * takes one of two paths. In single-sheet mode it builds one composite print document (title row,
 * detail rows, the printable, optional extra grids), writes it and runs page setup on the file. In
 * multi-sheet mode it builds one composite per sheet under a parent link and hands it to the xlsx
 * exporter, which names sheets in a XlsxDocumentCreated handler, or to XlsMultiSheetExporter for
 * xls; sheets with their own data briefly swap the grid's DataSource while their pages are
 * generated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Helpers;

namespace Brarovo.UI.Common
{
    public class DevExpressExcelExport
    {
        /// <summary>
        /// Font size in points for the title row; TextLink makes each row twice its font size tall,
        /// so a title row is 32 units high.
        /// </summary>
        private const int HeaderTextSize = 16;
        private const int HeaderDetailsTextSize = 10;

        /// <summary>
        /// Kept whole because Export, the filter, the sheet handler and document building all read
        /// options from it during one export.
        /// </summary>
        private readonly ExcelExportParams exportParams;
        /// <summary>
        /// Resolved once in the constructor so writing, page setup and opening all use the same
        /// path.
        /// </summary>
        private readonly string fileName;

        /// <summary>
        /// Null when the source is not a GridControl, which turns off filtering, data source
        /// swapping and multi-sheet mode.
        /// </summary>
        private readonly DevExpress.XtraGrid.GridControl grid;
        /// <summary>
        /// Also null when the grid's main view is not a GridView; every use checks it first.
        /// </summary>
        private readonly DevExpress.XtraGrid.Views.Grid.GridView gridView;

        public DevExpressExcelExport(ExcelExportParams exportParams)
        {
            if (exportParams == null)
            {
                throw new ArgumentNullException("exportParams");
            }
            if (exportParams.DataSource == null)
            {
                throw new ArgumentNullException("exportParams.DataSource");
            }
            this.exportParams = exportParams;
            fileName = exportParams.GetFileName();

            grid = exportParams.DataSource as DevExpress.XtraGrid.GridControl;
            if (grid != null)
            {
                gridView = grid.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            }
        }

        public void Export()
        {
            // A bare file name yields an empty directory: the working folder, nothing to create.
            var fileDir = Path.GetDirectoryName(fileName) ?? string.Empty;
            if (fileDir.Length > 0 && !Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }
            if (gridView != null)
            {
                // Print AutoWidth stretches columns to the page width, so it is turned off when
                // columns should fit their content.
                gridView.OptionsPrint.AutoWidth = !exportParams.AutoFitColumns;
            }
            // Only a null Sheets selects single-sheet mode; an empty collection still takes the
            // multi-sheet path.
            if (exportParams.Sheets == null)
            {
                ExportSingleSheet();
                // Page setup runs only after the single-sheet write, on the file just written.
                ExcelHelper.SetupPageByContent(fileName, false, false, string.Empty, null, exportParams.ExportToXlsx);
            }
            else
            {
                ExportMultipleSheets();
            }
            ShowResult();
        }

	    /// <summary>
	    /// Returns null when there is no filter, no GridView or the grid is not bound to an IList,
	    /// and the caller then exports the grid's current data. Otherwise it collects the rows the
	    /// filter accepts in the grid's display order, that is, after its sorting and filtering.
	    /// For a generic source such as List&lt;Order&gt; it returns a new List&lt;Order&gt;, so
	    /// the grid binds the same columns when this list is swapped in.
	    /// </summary>
	    private IList GetFilteredDataSource()
	    {
		    if (exportParams.Filter == null || gridView == null || !(grid.DataSource is IList))
			    return null;

			// Collapsed groups hide their data rows from the visible-index range, so they are
			// expanded before scanning.
			gridView.ExpandAllGroups();
		    var rows = new List<object>();
	        for (var i = 0; i < gridView.RowCount; i++)
		    {
			    var visibleRowInd = gridView.GetVisibleRowHandle(i);
			    // Group rows have negative handles, so this test keeps only data rows.
			    if (visibleRowInd > -1)
			    {
				    object dataObject = gridView.GetRow(visibleRowInd);
				    if (exportParams.Filter(dataObject))
					    rows.Add(dataObject);
				}
		    }

		    Type dataType = grid.DataSource.GetType();
		    if (dataType.IsGenericType)
		    {
			    Type genericListType = typeof(List<>).MakeGenericType(dataType.GetGenericArguments());
			    var typedCollection = (IList)Activator.CreateInstance(genericListType);
			    rows.ForEach(dataObject => typedCollection.Add(dataObject));
			    return typedCollection;
		    }
		    return rows;
	    }

	    private void ExportSingleSheet()
        {
            string header = exportParams.GetHeader();

	        // With no filter the source stays null, and the document is built on a plain
	        // CompositeLink that prints whatever the grid currently shows.
	        IList filteredDataSource = exportParams.Filter == null ? null : GetFilteredDataSource();
			var mainDataSource = CreateMainDataSourceDocument(header, exportParams.HeaderDetails, filteredDataSource);

            if (exportParams.HasAdditionalDataSources)
            {
                // Each extra grid goes below the main one, separated by an empty text row of
                // detail size.
                foreach (var gridView in exportParams.AdditionalDataSources)
                {
                    AppendTextRow(mainDataSource, string.Empty, HeaderDetailsTextSize);
                    AppendPrintable(mainDataSource, gridView.GridControl);
                }
            }

            // Text mode writes cells as the grid displays them; Value mode writes the underlying
            // values.
            var textExportMode = exportParams.TextExportMode
                                     ? TextExportMode.Text
                                     : TextExportMode.Value;
            if (exportParams.ExportToXlsx)
            {
                mainDataSource.ExportToXlsx(fileName,
                                            new XlsxExportOptions
                                                {TextExportMode = textExportMode, SheetName = header});
            }
            else
            {
                mainDataSource.ExportToXls(fileName,
                                           new XlsExportOptions { TextExportMode = textExportMode, SheetName = header });
            }
        }

        private void ExportMultipleSheets()
        {
            // Multi-sheet mode needs the grid because each sheet's data is bound into this one
            // grid in turn.
            if (grid == null)
            {
                throw new BrarovoException("Only GridControl can be exported in multiple sheets mode");
            }
            // Repainting stops while sheet data is swapped in and out; EndUpdate runs in the
            // finally block even if the export fails.
            grid.BeginUpdate();
            var ps = new PrintingSystem();
            try
            {
                var documentToExport = new CompositeLink(ps);
                foreach (var sheet in exportParams.Sheets)
                {
                    var compositeLink = CreateMainDataSourceDocument(sheet.Caption, sheet.CaptionDetails, sheet.Data);
                    documentToExport.Links.Add(compositeLink);
                }

                var sheetNames = exportParams.Sheets.Select(sheet => sheet.Caption).ToArray();
                if (exportParams.ExportToXlsx)
                {
                    // The handler reads the captions itself, in Sheets order, when the xlsx
                    // document is created.
                    ps.XlsxDocumentCreated += SetXlsxSheetNames;

                    // Puts every sheet link on its own page; SingleFilePageByPage then writes each
                    // page as a separate worksheet of one file.
                    documentToExport.CreatePageForEachLink();
                    documentToExport.ExportToXlsx(fileName,
                                              new XlsxExportOptions {ExportMode = XlsxExportMode.SingleFilePageByPage});
                }
                else
                {
                    // The xls path renames and merges sheets through XlsMultiSheetExporter instead
                    // of an event.
                    var multiSheetExporter = new XlsMultiSheetExporter(documentToExport, fileName, sheetNames);
                    multiSheetExporter.Export();
                }
            }
            finally
            {
                ps.Dispose();
                grid.EndUpdate();
            }
        }

        /// <summary>
        /// Gives the i-th worksheet the i-th caption, so it depends on the one-page-per-link layout
        /// set up above.
        /// </summary>
        private void SetXlsxSheetNames(object s, XlsxDocumentCreatedEventArgs e)
        {
            var sheetNames = exportParams.Sheets.Select(sheet => sheet.Caption).ToArray();
            for (var i = 0; i < sheetNames.Length; i++)
            {
                e.SheetNames[i] = sheetNames[i];
            }
        }

        /// <summary>
        /// Binds the sheet's data to the shared grid only while the link adds its subreport or
        /// builds its document, and restores the previous binding in finally, even on failure. One
        /// grid can thus print several data sets while the UI keeps its own binding.
        /// </summary>
        private sealed class DataSourceReplacingLink : CompositeLink
        {
            private readonly DevExpress.XtraGrid.GridControl grid;
            private readonly object dataSource;

            public DataSourceReplacingLink(PrintingSystem printingSystem, [NotNull] DevExpress.XtraGrid.GridControl grid, [NotNull] object dataSource) : base(printingSystem)
            {
                this.grid = grid;
                this.dataSource = dataSource;
            }

            public override void AddSubreport(PointF offset)
            {
                var oldDataSource = grid.DataSource;
                grid.DataSource = dataSource;
                try
                {
                    base.AddSubreport(offset);
                }
                finally
                {
                    grid.DataSource = oldDataSource;
                }
            }

            public override void CreateDocument(bool buildPagesInBackground)
            {
                var oldDataSource = grid.DataSource;
                grid.DataSource = dataSource;
                try
                {
                    base.CreateDocument(buildPagesInBackground);
                }
                finally
                {
                    grid.DataSource = oldDataSource;
                }
            }
        }

        /// <summary>
        /// Builds a composite of a title row, optional detail rows and then exportParams.DataSource
        /// as the printable. When both data and a grid are present the replacing link is used, so
        /// the same printable shows the given data instead of the grid's own.
        /// </summary>
        private CompositeLink CreateMainDataSourceDocument(string header, IEnumerable<string> headerDetails, object dataSource = null)
        {
            CompositeLink mainDataSource = dataSource != null && grid != null
                ? new DataSourceReplacingLink(new PrintingSystem(), grid, dataSource)
                : new CompositeLink(new PrintingSystem());
            AppendTextRow(mainDataSource, header, HeaderTextSize);
            if (headerDetails != null)
            {
                foreach (var detail in headerDetails)
                {
                    AppendTextRow(mainDataSource, detail, HeaderDetailsTextSize);
                }
            }
            AppendPrintable(mainDataSource, exportParams.DataSource);
            return mainDataSource;
        }

        private void AppendPrintable(CompositeLink compositeLink, IPrintable printable)
        {
            var links = compositeLink.Links;
            // Each inner link gets its own PrintingSystem; the composite that holds it controls
            // the final output.
            var link = new PrintableComponentLink(new PrintingSystem()) { Component = printable };
            links.Add(link);
        }

        private void AppendTextRow(CompositeLink compositeLink, string text, int textSize)
        {
            compositeLink.Links.Add(new TextLink(text, textSize));
        }

        /// <summary>
        /// Draws one borderless, transparent text row across the full page width, with a height of
        /// twice the font size; size 10 gives a 20-unit row.
        /// </summary>
        private sealed class TextLink : Link
        {
            private readonly string text;
            private readonly int textSize;

            public TextLink(string text, int textSize)
            {
                this.text = text;
                this.textSize = textSize;
                // The brick is drawn only when the parent document builds its detail area, not at
                // construction.
                CreateDetailArea += CreateDetailAreaImpl;
            }

            private void CreateDetailAreaImpl(object sender, CreateAreaEventArgs e)
            {
                var header = new TextBrick
                {
                    Rect = new RectangleF(0, 0, e.Graph.ClientPageSize.Width, textSize * 2),
                    Text = text,
                    Font = new Font("Tahoma", textSize),
                    BackColor = Color.Transparent,
                    Sides = BorderSide.None
                };
                e.Graph.DrawBrick(header);
            }
        }

        private void ShowResult()
        {
            ExcelFilesPostprocessor.OpenXlsFilesWithoutExcel(new[] {fileName});
        }
    }
}
