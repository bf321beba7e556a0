// Stand-in for DevExpress's PopupDateEditForm: the borderless drop-down of a DateEdit that shows its calendar
// and writes the committed date back to the edit.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupDateEditForm : Form
	{
		public PopupDateEditForm(DateEdit ownerEdit)
		{
			OwnerEdit = ownerEdit;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
		}

		public DateEdit OwnerEdit { get; }

		public DateEditCalendar Calendar { get; private set; }

		protected virtual DateEditCalendar CreateCalendar()
		{
			return new DateEditCalendar(OwnerEdit.Properties, OwnerEdit.EditValue);
		}

		protected override void OnLoad(EventArgs e)
		{
			Calendar = CreateCalendar();
			Calendar.DateTimeCommit += value =>
			{
				OwnerEdit.EditValue = value;
				OwnerEdit.ClosePopup();
			};
			Controls.Add(Calendar);
			ClientSize = Calendar.Size;
			base.OnLoad(e);
		}
	}
}
