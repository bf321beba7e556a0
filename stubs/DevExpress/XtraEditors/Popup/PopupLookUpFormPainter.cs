// Stand-in for DevExpress.XtraEditors.Popup.PopupLookUpFormPainter: fills a lookup popup and paints each
// row through DrawRow; the selected row gets a highlight fill (or a skin-coloured bar) and highlight text.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Skins;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupLookUpFormPainter : PopupBaseFormPainter
	{
		public override void Draw(PopupFormGraphicsInfoArgs info)
		{
			var vi = (PopupLookUpEditFormViewInfo)info.ViewInfo;
			vi.AppearanceGrid.FillRectangle(info.Cache, info.Bounds);
			foreach (var row in vi.Rows)
				DrawRow(info, row, vi);
			base.Draw(info);
		}

		protected virtual void DrawRow(PopupFormGraphicsInfoArgs info, LookUpRowInfo row, PopupLookUpEditFormViewInfo vi)
		{
			var brush = vi.AppearanceGrid.GetForeBrush(info.Cache);
			if (row.RowIndex == vi.SelectedIndex)
			{
				if (!DrawHighlightedBar(info, row, vi))
					info.Graphics.FillRectangle(info.Cache.GetSolidBrush(vi.GetSystemColor(SystemColors.Highlight)), row.Bounds);
				brush = info.Cache.GetSolidBrush(GetHighlightedForeColor(vi));
			}
			for (var i = 0; i < vi.Headers.Count; i++)
			{
				var column = (LookUpColumnHeaderObjectInfoArgs)vi.Headers[i];
				var bounds = new Rectangle(column.Bounds.Left + 2, row.Bounds.Top, column.Bounds.Width - 4, row.Bounds.Height);
				vi.CellFormat.Alignment = column.Alignment;
				info.Cache.DrawString(row.RecordStrings[i], vi.Appearance.Font, brush, bounds, vi.CellFormat);
			}
		}

		/// <summary>Draws the skin-coloured bar under the row when the Skinned style is on; false otherwise.</summary>
		protected bool DrawHighlightedBar(PopupFormGraphicsInfoArgs info, LookUpRowInfo row, PopupLookUpEditFormViewInfo vi)
		{
			if (!vi.IsSkinnedHighlight || row.Bounds.Height <= 0)
				return false;
			var color = CommonColors.GetSystemColor(CommonColors.Highlight);
			using (var brush = new LinearGradientBrush(row.Bounds, ControlPaint.Light(color), color, LinearGradientMode.Vertical))
				info.Graphics.FillRectangle(brush, row.Bounds);
			return true;
		}

		protected Color GetHighlightedForeColor(PopupLookUpEditFormViewInfo vi)
		{
			return vi.IsSkinnedHighlight
				? CommonColors.GetSystemColor(CommonColors.HighligthText)
				: vi.GetSystemColor(SystemColors.HighlightText);
		}
	}
}
