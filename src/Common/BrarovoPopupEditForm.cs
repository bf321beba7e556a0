/*
 * Lookup popup form with its own painter and view info. Rows whose data-adapter key value is a
 * deleted IDeletable are drawn in strikeout. On the selected row, the auto-search column
 * highlights the typed search text. DrawSelectedCell takes its highlight colors from
 * BrarovoPopupLookUpEditFormViewInfo, which CreateViewInfo supplies. SetSelectedIndex lets outside
 * code move the highlighted row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ListControls;
using DevExpress.XtraEditors.Popup;
using JetBrains.Annotations;

using Brarovo.Framework.Data;

namespace Brarovo.UI.Common
{
    public class BrarovoPopupEditForm : PopupLookUpEditForm
    {
        public BrarovoPopupEditForm([NotNull] LookUpEdit ownerEdit)
			: base(ownerEdit)
        {
        }

        /// <summary>
        /// Writes straight into the view info, which DrawRow compares with each RowIndex to pick
        /// the highlighted row.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            ViewInfo.SelectedIndex = index;
        }

        protected override PopupBaseFormPainter CreatePainter()
        {
            // The adapter is read on each paint through a delegate, because it can change after
            // the painter is created; the owner must be a BrarovoCompletion.
            return new BrarovoPopupLookUpFormPainter(() => ((BrarovoCompletion)OwnerEdit).Properties.DataAdapter);
        }

        protected override PopupBaseFormViewInfo CreateViewInfo()
        {
            return new BrarovoPopupLookUpEditFormViewInfo(this);
        }

        private sealed class BrarovoPopupLookUpFormPainter : PopupLookUpFormPainter
        {
            [NotNull]
            private readonly Func<LookUpListDataAdapter> getDataAdapter;
            public BrarovoPopupLookUpFormPainter([NotNull] Func<LookUpListDataAdapter> getDataAdapter)
            {
                this.getDataAdapter = getDataAdapter;
            }

            private bool IsEntityDeleted(LookUpRowInfo row)
            {
                var dataAdapter = getDataAdapter();
                if (dataAdapter == null)
                    return false;

                // Only a key value that implements IDeletable and reports Deleted marks the row;
                // any other value, or null, draws normally.
                var persistedEntity = dataAdapter.GetKeyValue(row.RowIndex) as IDeletable;
                return persistedEntity != null && persistedEntity.Deleted;
            }

            protected override void
            DrawRow(PopupFormGraphicsInfoArgs info, LookUpRowInfo row, PopupLookUpEditFormViewInfo vi)
            {
                Graphics gr = info.Graphics;
                Brush br = vi.AppearanceGrid.GetForeBrush(info.Cache);
                // Selected row: the skin bar is drawn if DrawHighlightedBar manages it, else the
                // system Highlight color fills the row, and the text brush switches to the
                // highlighted fore color.
                if (row.RowIndex == vi.SelectedIndex)
                {
                    if (!DrawHighlightedBar(info, row, vi))
                    {
                        gr.FillRectangle(info.Cache.GetSolidBrush(vi.GetSystemColor(SystemColors.Highlight)), row.Bounds);
                    }
                    br = info.Cache.GetSolidBrush(GetHighlightedForeColor(vi));
                }

                // One cell per column header; RecordStrings is read at the same position, so it
                // must hold at least Headers.Count entries.
                for (int i = 0; i < vi.Headers.Count; i++)
                {
                    var col = (LookUpColumnHeaderObjectInfoArgs)vi.Headers[i];
                    Rectangle rect = col.Bounds;
                    // Text is inset 2 pixels on each side, e.g. a header at Left 10, width 100
                    // gives a cell starting at x=12 with width 96.
                    var r = new Rectangle(rect.Left + 2, row.Bounds.Top, rect.Width - 4, row.Bounds.Height);
                    vi.CellFormat.Alignment = col.Alignment;
                    string str = row.RecordStrings[i];
                    // Only the selected row's auto-search column with non-empty search text goes
                    // through DrawSelectedCell, where no strikeout is applied.
                    if (row.RowIndex == vi.SelectedIndex && i == vi.AutoSearchHeaderIndex && vi.SearchText.Length > 0)
                    {
                        DrawSelectedCell(info.Cache, str, r, vi);
                    }
                    else
                    {
                        // A strikeout Font is created for every cell of a deleted row and disposed
                        // once the cell is drawn.
                        var font = IsEntityDeleted(row)
                           ? new Font(vi.Appearance.Font, FontStyle.Strikeout)
                           : vi.Appearance.Font;
                        info.Cache.DrawString(str, font, br, r, vi.CellFormat);
                        if (font != vi.Appearance.Font)
                            font.Dispose();
                    }
                }
            }

            private void DrawSelectedCell(GraphicsCache cache, string text, Rectangle bounds,
                    PopupLookUpEditFormViewInfo vi)
            {
                // Draws nothing unless the view info is the Brarovo kind.
                var viewInfo = vi as BrarovoPopupLookUpEditFormViewInfo;
                if (viewInfo == null)
                    return;

                // The background fill extends 1 pixel past each side, while the string still uses
                // the uninflated bounds.
                Rectangle textBounds = bounds;
                textBounds.Inflate(1, 0);
                // In the highlighted item style the cell is not refilled and CommonColors supplies
                // the match colors; otherwise the grid background is refilled and system Highlight
                // colors are used.
                var isHightlightedItemStyle = viewInfo.IsHightlightedItemStyle();
                if (!isHightlightedItemStyle)
                {
                    vi.AppearanceGrid.FillRectangle(cache, textBounds);
                }

                var backColor = isHightlightedItemStyle
                                    ? CommonColors.GetSystemColor(CommonColors.Highlight)
                                    : vi.GetSystemColor(SystemColors.Highlight);

                var foreColor = isHightlightedItemStyle
                                    ? CommonColors.GetSystemColor(CommonColors.HighligthText)
                                    : vi.GetSystemColor(SystemColors.HighlightText);
                cache.Paint.DrawMultiColorString(cache, bounds, text, vi.SearchText, vi.AppearanceGrid,
                                        foreColor, backColor, true);
            }
        }
    }
}
