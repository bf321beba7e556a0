using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Lookup editor whose popup draws rows whose key is a deleted entity struck out.
    /// </summary>
    public class BrarovoCompletion : LookUpEdit
    {
        protected override PopupLookUpEditForm CreatePopupForm()
        {
            return new BrarovoPopupEditForm(this);
        }
    }
}
