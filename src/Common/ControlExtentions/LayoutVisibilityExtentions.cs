/*
 * Maps a visibility flag to a layout item state: true is Always and false is Never, so no other
 * LayoutVisibility value comes out.
 */
using DevExpress.XtraLayout.Utils;

namespace Brarovo.UI.Common.ControlExtentions
{
    public static class LayoutVisibilityExtentions
    {
        public static LayoutVisibility ToLayoutVisibility(this bool isVisible)
        {
            return isVisible ? LayoutVisibility.Always : LayoutVisibility.Never;
        }
    }
}
