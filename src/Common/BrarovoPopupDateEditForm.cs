using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;

namespace Brarovo.UI.Common
{
    public class BrarovoPopupDateEditForm : PopupDateEditForm
    {
        /// <summary>
        /// The owner must be a BrarovoDateEdit; its Properties feed the custom calendar.
        /// </summary>
        public BrarovoPopupDateEditForm(BrarovoDateEdit ownerEdit) : base(ownerEdit)
        {
        }

        protected override DateEditCalendar CreateCalendar()
        {
            // Substitutes the calendar that handles the Today button itself.
            return new BrarovoDateEditCalendar(((BrarovoDateEdit)OwnerEdit).Properties, OwnerEdit.EditValue);
        }
    }
}
