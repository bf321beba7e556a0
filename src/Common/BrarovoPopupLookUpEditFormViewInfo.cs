using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;

namespace Brarovo.UI.Common
{
    public class BrarovoPopupLookUpEditFormViewInfo : PopupLookUpEditFormViewInfo
    {
        public BrarovoPopupLookUpEditFormViewInfo(PopupLookUpEditForm form)
            : base(form)
        {
        }

        /// <summary>Whether the selected row is marked by the skin-coloured highlight bar.</summary>
        public bool IsHightlightedItemStyle()
        {
            return Form.OwnerEdit.Properties.HighlightedItemStyle == HighlightStyle.Skinned;
        }
    }
}
