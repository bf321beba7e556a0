/*
 * Vista popup date form whose calendar is a BrarovoVistaDateEditCalendar built from the owner's
 * properties and current edit value.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;

namespace Brarovo.UI.Common
{
    public class BrarovoVistaPopupDateEditForm : VistaPopupDateEditForm
    {
        public BrarovoVistaPopupDateEditForm(BrarovoDateEdit ownerEdit) : base(ownerEdit)
        {
        }

        protected override DateEditCalendar CreateCalendar()
        {
            // Owner must be a BrarovoDateEdit, matching the constructor parameter.
            return new BrarovoVistaDateEditCalendar(((BrarovoDateEdit)OwnerEdit).Properties, OwnerEdit.EditValue);
        }
    }
}
