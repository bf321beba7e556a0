// Stand-in for DevExpress.XtraEditors.LookUpEdit: EditValue is a row key shown by its display text; the
// Combo button opens a popup form listing the rows; typing searches the display texts from their start,
// a click takes the row.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>
	/// Derives straight from ButtonEdit in this stub, unlike DevExpress, whose LookUpEdit reaches
	/// ButtonEdit through its popup editor base classes.
	/// </summary>
	public class LookUpEdit : ButtonEdit
	{
		private PopupLookUpEditForm popupForm;

		public LookUpEdit()
		{
			Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
		}

		public new RepositoryItemLookUpEdit Properties
		{
			get { return (RepositoryItemLookUpEdit)base.Properties; }
		}

		public void ShowPopup()
		{
			if (popupForm != null || Properties.DataAdapter == null)
				return;
			popupForm = CreatePopupForm();
			popupForm.ViewInfo.SelectedIndex = Properties.DataAdapter.FindKeyIndex(EditValue);
			popupForm.ShowUnder(this);
		}

		public void ClosePopup()
		{
			if (popupForm == null)
				return;
			popupForm.Close();
			popupForm.Dispose();
			popupForm = null;
		}

		protected virtual PopupLookUpEditForm CreatePopupForm()
		{
			return new PopupLookUpEditForm(this);
		}

		internal override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemLookUpEdit();
		}

		internal override string GetDisplayText(object value)
		{
			var adapter = Properties.DataAdapter;
			var index = adapter == null ? -1 : adapter.FindKeyIndex(value);
			return index < 0 ? "" : adapter.GetDisplayText(index);
		}

		internal override void OnUserInput(string text)
		{
			ShowPopup();
			if (popupForm == null)
				return;
			var viewInfo = popupForm.ViewInfo;
			viewInfo.SearchText = text;
			var adapter = Properties.DataAdapter;
			for (var i = 0; text.Length > 0 && i < adapter.Count; i++)
			{
				if (adapter.GetDisplayText(i).StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
				{
					viewInfo.SelectedIndex = i;
					break;
				}
			}
			popupForm.Invalidate();
		}

		internal override void OnClickButton(EditorButton button)
		{
			base.OnClickButton(button);
			if (button.Kind != ButtonPredefines.Combo)
				return;
			if (popupForm == null)
				ShowPopup();
			else
				ClosePopup();
		}

		internal void AcceptRow(int rowIndex)
		{
			EditValue = Properties.DataAdapter.GetKeyValue(rowIndex);
			ClosePopup();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ClosePopup();
			base.Dispose(disposing);
		}
	}
}
