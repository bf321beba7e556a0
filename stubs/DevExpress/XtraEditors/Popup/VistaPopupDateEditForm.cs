// Stand-in for DevExpress's VistaPopupDateEditForm: the drop-down of a DateEdit with the Vista-style calendar.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Popup
{
	public class VistaPopupDateEditForm : PopupDateEditForm
	{
		public VistaPopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
		{
		}

		protected override DateEditCalendar CreateCalendar()
		{
			return new VistaDateEditCalendar(OwnerEdit.Properties, OwnerEdit.EditValue);
		}
	}
}
