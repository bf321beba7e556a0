using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Brarovo.UI.Common.Controls;
using System.Collections; 
using DevExpress.XtraGrid;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Data;
using System.Threading;

namespace Brarovo.UI.Common
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Smeta, complex task")] //RIQ-850
    internal sealed class ExportParams
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ExportParams()
        {
            // Экспорт только выделенного диапазона строк умолчанию отключен,
            // чтобы при экспорте выделенных строк пользователь не запутался, если <записей выделено> > <максимального количества строк в Excel>
            Modes = ExportModes.Default;
        }

        /// <summary>
        /// Отменитель.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            // Must be set: the export reads its Token without a null check.
            get; set;
        }

        public Stream LayoutSettings
        {
            get; set;
        }

        /// <summary>
        /// Источники данных выгрузки
        /// </summary>
        public ICollection<IList> GridData
        {
            get; set;
        }

        /// <summary>
        /// Последний выбранный ряд в общей модели грида
        /// </summary>
        public int SelectedRowInd
        {
            // Row handle used as the starting point when the SelectedOnly mode is set.
            get; set;
        }

        /// <summary>
        /// Флаг указывающий какой view грида выгружать: true - BandedView, false - GridView
        /// </summary>
        public bool IsBandedGridView
        {
            get; set;
        }

        /// <summary>
        /// Имя временного файла, сгенерированного для выгрузки данных, вида: D:\Documents and Settings\USER\Local Settings\Temp\Temp3_ExcelTemp.xls
        /// </summary>
        public string ExportFileName
        {
            // Base path for the exported files; additional pages and data sources get suffixes
            // derived from it, and the final merged workbook is saved under the first generated
            // name.
            get; set;
        }

        /// <summary>
        /// Объект обратного вызова для отображения прогресса выгрузки данных в Excel 
        /// </summary>
        public IProgressForm Progress
        {
            get; set;
        }

        /// <summary>
        /// Режимы работы выгрузки
        /// </summary>
        public ExportModes Modes
        {
            get; set;
        }

        /// <summary>
        /// Уникальная сортировка столбцов, создаётся снаружи, используется при экспорте
        /// </summary>
        public CustomColumnSortEventHandler CustomSortDelegate
        {
            get; set;
        }

        /// <summary>
        /// Обработчик событий, используется при создании несвязанных любой таблицей данных, создаётся снаружи, используется при экспорте
        /// </summary>
        public CustomColumnDataEventHandler UnboundDataDelegate
        {
            get; set;
        }

        /// <summary>
        /// Обработчик событий рисования колонок для гридов без DataSource, создаётся снаружи, используется при экспорте
        /// </summary>
        public RowCellStyleEventHandler CellStyleDelegate
        {
            get; set;
        }

        /// <summary>
        /// Обработчик событий пользовательского вычисления сумм в колонках. Используется для кросс-тэбов
        /// </summary>
        public CustomSummaryEventHandler CustomSummaryDelegate
        {
            get; set;
        }

        /// <summary>
        /// Делегат для делегирования процедуры кастомной отрисовки ячеек в режиме унаследованного Default layout при экспорте
        /// </summary>
        public RowCellCustomDrawEventHandler CellCustomDrawDelegate
        {
            get; set;
        }

        /// <summary>
        /// Делегат для делегирования процедуры кастомного отображения данных ячеек в режиме унаследованного Default layout при экспорте
        /// </summary>
        public CustomColumnDisplayTextEventHandler CustomColumnDisplayTextDelegate
        {
            get; set;
        }

        /// <summary>
        /// Параметры колонок Grid-а
        /// </summary>
        public Dictionary<string, object> ColumnsTags
        {
            // Must not be null: the export looks up each column name in it.
            get; set;
        }

        /// <summary>
        /// IFormatProvider-ы колонок Grid-а
        /// </summary>
        public Dictionary<string, IFormatProvider> ColumnsFormatProviders
        {
            // Must not be null: the export looks up each column name in it.
            get; set;
        }

        /// <summary>
        /// Заголовки для отчетов, каждый отчет - отдельная страница. Если заголовок пуст, не пишем ничего.
        /// </summary>
        public IList<string> ReportsCaptions
        {
            get; set;
        }

        /// <summary>
        /// Список примечаний для отчетов.
        /// </summary>
        public IList<IList<string>> ReportsCaptionDetails
        {
            get; set;
        }

        /// <summary>
        /// Семейство обработчиков рабочих книг Excel
        /// </summary>
        public IEnumerable<IWorkbookPostProcessor> AdditionalProcessors
        {
            get; set;
        }

        /// <summary>
        /// Имена выгруженных файлов
        /// </summary>
        public IList<string> ExportedFilesName
        {
            // Set only after post-processing; the list is the one used during generation, so when
            // Excel merges the files only its first entry still exists on disk.
            get;
            set;
        }
    }
}
