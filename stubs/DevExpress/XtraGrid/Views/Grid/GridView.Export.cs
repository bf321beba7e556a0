// Stand-in for DevExpress's GridView, its export side: the handlers kept for the export, print and layout
// options, layout save and restore, and printing the rows as bricks (header, group rows, data rows) that
// an export link writes to an .xls file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid.Views.Grid
{
	public partial class GridView
	{
		private const int PrintRowHeight = 20;
		private const int PrintGroupIndent = 20;

		private static readonly object customColumnSort = new object();
		private static readonly object customUnboundColumnData = new object();
		private static readonly object rowCellStyle = new object();
		private static readonly object customSummaryCalculate = new object();
		private static readonly object customColumnDisplayText = new object();

		public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();

		public GridOptionsView OptionsView { get; } = new GridOptionsView();

		public event CustomColumnSortEventHandler CustomColumnSort
		{
			add { Events.AddHandler(customColumnSort, value); }
			remove { Events.RemoveHandler(customColumnSort, value); }
		}

		/// <summary>Asked for the values of columns whose UnboundType is not Bound.</summary>
		public event CustomColumnDataEventHandler CustomUnboundColumnData
		{
			add { Events.AddHandler(customUnboundColumnData, value); }
			remove { Events.RemoveHandler(customUnboundColumnData, value); }
		}

		public event RowCellStyleEventHandler RowCellStyle
		{
			add { Events.AddHandler(rowCellStyle, value); }
			remove { Events.RemoveHandler(rowCellStyle, value); }
		}

		public event CustomSummaryEventHandler CustomSummaryCalculate
		{
			add { Events.AddHandler(customSummaryCalculate, value); }
			remove { Events.RemoveHandler(customSummaryCalculate, value); }
		}

		/// <summary>May change the text of a cell.</summary>
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText
		{
			add { Events.AddHandler(customColumnDisplayText, value); }
			remove { Events.RemoveHandler(customColumnDisplayText, value); }
		}

		/// <summary>Writes the columns: names, fields, captions, order, grouping, widths and formats.</summary>
		public void SaveLayoutToStream(Stream stream, OptionsLayoutBase options)
		{
			using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				writer.Write(Columns.Count);
				foreach (var column in Columns)
				{
					writer.Write(column.Name ?? string.Empty);
					writer.Write(column.FieldName ?? string.Empty);
					writer.Write(column.Caption ?? string.Empty);
					writer.Write(column.VisibleIndex);
					writer.Write(column.GroupIndex);
					writer.Write(column.Width);
					writer.Write((int)column.DisplayFormat.FormatType);
					writer.Write(column.DisplayFormat.FormatString ?? string.Empty);
					writer.Write((int)column.UnboundType);
				}
			}
		}

		/// <summary>Reads what SaveLayoutToStream wrote; a column missing from the view (found by name, else by field) is added.</summary>
		public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
		{
			var indices = new List<KeyValuePair<GridColumn, int[]>>();
			using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				for (int i = reader.ReadInt32(); i > 0; i--)
				{
					string name = reader.ReadString(), fieldName = reader.ReadString();
					var column = Columns.FirstOrDefault(c => name.Length > 0 ? c.Name == name : c.FieldName == fieldName);
					if (column == null)
						Columns.Add(column = new GridColumn { Name = name });
					column.FieldName = fieldName;
					column.Caption = reader.ReadString();
					indices.Add(new KeyValuePair<GridColumn, int[]>(column, new[] { reader.ReadInt32(), reader.ReadInt32() }));
					column.Width = reader.ReadInt32();
					column.DisplayFormat.FormatType = (FormatType)reader.ReadInt32();
					column.DisplayFormat.FormatString = reader.ReadString();
					column.UnboundType = (UnboundColumnType)reader.ReadInt32();
				}
			}
			foreach (var column in Columns)
			{
				column.Visible = false;
				column.GroupIndex = -1;
			}
			foreach (var pair in indices.Where(p => p.Value[0] >= 0).OrderBy(p => p.Value[0]))
				pair.Key.VisibleIndex = pair.Value[0];
			foreach (var pair in indices.Where(p => p.Value[1] >= 0).OrderBy(p => p.Value[1]))
				pair.Key.GroupIndex = pair.Value[1];
		}

		/// <summary>A link that writes the rows as OptionsPrint says to the provider's .xls file, values as values.</summary>
		public BaseExportLink CreateExportLink(IExportProvider provider) => new BaseExportLink(this, (ExportXlsProvider)provider);

		internal object GetExportValue(int rowHandle, GridColumn column)
		{
			var row = GetRow(rowHandle);
			if (column.UnboundType == UnboundColumnType.Bound)
				return DataController.GetRowValue(row, column.FieldName);
			var e = new CustomColumnDataEventArgs(column, GetDataSourceRowIndex(rowHandle), row);
			(Events[customUnboundColumnData] as CustomColumnDataEventHandler)?.Invoke(this, e);
			return e.Value;
		}

		internal string GetExportText(int rowHandle, GridColumn column, object value)
		{
			var e = new CustomColumnDisplayTextEventArgs(column, GetDataSourceRowIndex(rowHandle), value, column.DisplayFormat.GetDisplayText(value));
			(Events[customColumnDisplayText] as CustomColumnDisplayTextEventHandler)?.Invoke(this, e);
			return e.DisplayText;
		}

		/// <summary>
		/// The header, then every row as if all groups were expanded: a group row from its level's indent to
		/// the right edge, the data cells after one indent per grouping level. Progress gets the percent of data
		/// rows done.
		/// </summary>
		internal void Print(BrickGraphics graph, System.Action<int> progress = null)
		{
			int done = 0;
			var columns = VisibleColumns.ToList();
			float left = GroupedColumns.Count * PrintGroupIndent;
			var widths = columns.Select(c => (float)System.Math.Max(1, c.Width)).ToArray();
			if (OptionsPrint.AutoWidth && widths.Sum() > 0)
				widths = widths.Select(w => w * (graph.ClientPageSize.Width - left) / widths.Sum()).ToArray();
			float right = left + widths.Sum(), y = 0;
			var selected = OptionsPrint.PrintSelectedRowsOnly ? new HashSet<int>(GetSelectedRows() ?? new int[0]) : null;

			void Cells(System.Func<GridColumn, object> value, System.Func<GridColumn, object, string> text)
			{
				float x = left;
				for (int i = 0; i < columns.Count; x += widths[i], i++)
				{
					var v = value(columns[i]);
					graph.DrawBrick(new TextBrick { Rect = new System.Drawing.RectangleF(x, y, widths[i], PrintRowHeight), Text = text(columns[i], v), TextValue = v });
				}
				y += PrintRowHeight;
			}

			void DataRow(int rowHandle)
			{
				if (selected == null || selected.Contains(rowHandle))
					Cells(c => GetExportValue(rowHandle, c), (c, v) => GetExportText(rowHandle, c, v));
				progress?.Invoke(++done * 100 / DataController.RowCount);
			}

			Cells(c => c.GetTextCaption(), (c, v) => (string)v);
			if (GroupedColumns.Count == 0)
			{
				for (int r = 0; r < DataController.RowCount; r++)
					DataRow(r);
				return;
			}
			foreach (GroupRowInfo group in DataController.GroupInfo)
			{
				var rows = Enumerable.Range(group.ChildControllerRow, group.ChildControllerRowCount);
				if (selected != null && !rows.Any(selected.Contains))
					continue;
				var column = GroupedColumns[group.Level];
				float x = group.Level * PrintGroupIndent;
				graph.DrawBrick(new TextBrick
				{
					Rect = new System.Drawing.RectangleF(x, y, System.Math.Max(1, right - x), PrintRowHeight),
					Text = column.GetTextCaption() + ": " + column.DisplayFormat.GetDisplayText(group.GroupValue)
				});
				y += PrintRowHeight;
				if (DataController.GroupInfo.IsLastLevel(group))
					foreach (var r in rows)
						DataRow(r);
			}
		}
	}
}
