// Stand-in for DevExpress's DateEdit: a text box holding a date, whose calendar opens in a popup form (F4 or Alt+Down).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>
	/// Derives from the Windows Forms TextBox in this stub, unlike DevExpress, whose DateEdit
	/// derives from its own popup editor classes.
	/// </summary>
	public class DateEdit : TextBox
	{
		private RepositoryItemDateEdit properties;
		private object editValue;

		public RepositoryItemDateEdit Properties => properties ?? (properties = CreateRepositoryItem());

		/// <summary>The date (a DateTime), or null when empty.</summary>
		public object EditValue
		{
			get => editValue;
			set
			{
				editValue = value;
				Text = value is DateTime date ? date.ToString("d") : string.Empty;
			}
		}

		public DateTime DateTime
		{
			get => editValue is DateTime date ? date : DateTime.MinValue;
			set => EditValue = value;
		}

		/// <summary>The open popup, or null.</summary>
		public PopupDateEditForm PopupForm { get; private set; }

		protected virtual RepositoryItemDateEdit CreateRepositoryItem()
		{
			return new RepositoryItemDateEdit();
		}

		protected virtual PopupDateEditForm CreatePopupForm()
		{
			return Properties.VistaDisplayMode == DefaultBoolean.True ? new VistaPopupDateEditForm(this) : new PopupDateEditForm(this);
		}

		public void ShowPopup()
		{
			ClosePopup();
			PopupForm = CreatePopupForm();
			PopupForm.Location = PointToScreen(new Point(0, Height));
			PopupForm.Show(FindForm());
		}

		public void ClosePopup()
		{
			var popup = PopupForm;
			PopupForm = null;
			popup?.Close();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F4 || e.KeyCode == Keys.Down && e.Alt)
				ShowPopup();
			base.OnKeyDown(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ClosePopup();
			base.Dispose(disposing);
		}
	}
}
