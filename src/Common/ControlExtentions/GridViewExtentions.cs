/*
 * Extends DevExpress grid views: one method sets the focused cell's background from the user
 * configuration color, and the other adds an active filter keeping only rows whose ElementVisible
 * value is Everywhere or GridOnly.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Brarovo.Common;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.UI.Common.ControlExtentions
{
    public static class GridViewExtentions
    {
        public static void ApplyFocusedCellCustomColor(this GridView view)
        {
            // With no view or no loaded user configuration, the focused-cell color stays
            // unchanged.
            if (view != null &&  UserConfig.Instance != null)
            {
                view.Appearance.FocusedCell.BackColor = UserConfig.GridViewFocusedCellColor;
            }
        }

        public static ViewColumnFilterInfo AddElementVisibleFilter(this GridView gridView)
        {
            var viewColumnFilterInfoAddGridOnly = new ViewColumnFilterInfo(gridView.Columns["ElementVisible"], 
                new ColumnFilterInfo("[ElementVisible]='Everywhere' OR [ElementVisible]='GridOnly'"));
            gridView.ActiveFilter.Add(viewColumnFilterInfoAddGridOnly);
            return viewColumnFilterInfoAddGridOnly;
        }
    }
}
