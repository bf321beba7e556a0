// Stand-in for DevExpress.XtraGrid.Views.Grid.GridView: the grouped row view of a GridControl, drawn
// as a column header line and one text line per shown row.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
	public partial class GridView : ColumnView
	{
		private static readonly object popupMenuShowing = new object();

		public GridView()
		{
		}

		public GridView(GridControl ownerGrid)
		{
			GridControl = ownerGrid;
		}

		public GridViewAppearances Appearance { get; } = new GridViewAppearances();

		/// <summary>Raised on a right click in the grid, before a context menu is shown.</summary>
		public event PopupMenuShowingEventHandler PopupMenuShowing
		{
			add { Events.AddHandler(popupMenuShowing, value); }
			remove { Events.RemoveHandler(popupMenuShowing, value); }
		}

		public bool IsGroupRow(int rowHandle) => DataController.GetGroup(rowHandle) != null;

		/// <summary>The group row that holds the row; InvalidRowHandle for a top-level row.</summary>
		public int GetParentRowHandle(int rowHandle) => DataController.GetParentRowHandle(rowHandle);

		public int GetChildRowCount(int rowHandle) => DataController.GetChildRowCount(rowHandle);

		public int GetChildRowHandle(int rowHandle, int childIndex) => DataController.GetChildRowHandle(rowHandle, childIndex);

		public void ExpandAllGroups()
		{
			DataController.SetExpanded(g => true);
			GridControl?.InvalidateView();
		}

		internal int RowHeight => (GridControl?.Font ?? Control.DefaultFont).Height + 6;

		/// <summary>The header line is the column panel; the lines below it are the shown rows.</summary>
		public GridHitInfo CalcHitInfo(Point point)
		{
			int line = point.Y / RowHeight - 1;
			var rowHandle = line < 0 ? GridControl.InvalidRowHandle : GetVisibleRowHandle(line);
			return new GridHitInfo(point, line < 0, rowHandle);
		}

		internal void OnGridMouseDown(MouseEventArgs e)
		{
			var hitInfo = CalcHitInfo(e.Location);
			if (e.Button == MouseButtons.Left && hitInfo.InRow)
				FocusedRowHandle = hitInfo.RowHandle;
		}

		internal void OnGridMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				(Events[popupMenuShowing] as PopupMenuShowingEventHandler)?.Invoke(this, new PopupMenuShowingEventArgs(CalcHitInfo(e.Location)));
		}

		internal void Draw(Graphics g, Rectangle bounds, Font font)
		{
			var columns = VisibleColumns;
			int h = RowHeight, width = Math.Max(1, bounds.Width / Math.Max(1, columns.Count));
			for (int c = 0; c < columns.Count; c++)
				DrawText(g, columns[c].GetTextCaption(), font, SystemColors.Control, new Rectangle(c * width, 0, width, h));
			// Rows past the bottom edge are not drawn and cannot be scrolled to, unlike in
			// DevExpress's grid.
			for (int i = 0; i < RowCount && (i + 1) * h < bounds.Height; i++)
			{
				int rowHandle = GetVisibleRowHandle(i);
				var back = rowHandle == FocusedRowHandle && !Appearance.FocusedCell.BackColor.IsEmpty ? Appearance.FocusedCell.BackColor
					: IsRowSelected(rowHandle) ? SystemColors.Highlight : SystemColors.Window;
				var group = DataController.GetGroup(rowHandle);
				if (group != null)
				{
					var column = GroupedColumns[group.Level];
					DrawText(g, new string(' ', group.Level * 4) + column.GetTextCaption() + ": " + group.GroupValue, font, back, new Rectangle(0, (i + 1) * h, bounds.Width, h));
					continue;
				}
				var row = GetRow(rowHandle);
				for (int c = 0; c < columns.Count; c++)
					DrawText(g, Convert.ToString(Data.DataController.GetRowValue(row, columns[c].FieldName)), font, back, new Rectangle(c * width, (i + 1) * h, width, h));
			}
		}

		private static void DrawText(Graphics g, string text, Font font, Color back, Rectangle r)
		{
			using (var brush = new SolidBrush(back))
				g.FillRectangle(brush, r);
			TextRenderer.DrawText(g, text, font, r, SystemColors.WindowText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}
	}
}
