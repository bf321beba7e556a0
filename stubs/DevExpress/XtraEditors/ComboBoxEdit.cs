// Stand-in for DevExpress.XtraEditors.ComboBoxEdit: a button editor whose Combo button (or, with a hidden
// text editor, a click on the text) drops its items down in a context menu; the chosen item becomes EditValue.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class ComboBoxEdit : ButtonEdit
	{
		private readonly ContextMenuStrip dropDown = new ContextMenuStrip();

		public ComboBoxEdit()
		{
			Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
			MaskBox.Click += (s, e) =>
			{
				if (Properties.TextEditStyle == TextEditStyles.HideTextEditor)
					ShowDropDown();
			};
		}

		public new RepositoryItemComboBox Properties
		{
			get { return (RepositoryItemComboBox)base.Properties; }
		}

		/// <summary>The item equal to EditValue, or null when EditValue is no item.</summary>
		public object SelectedItem
		{
			get
			{
				var index = Properties.Items.IndexOf(EditValue);
				return index < 0 ? null : Properties.Items[index];
			}
			set { EditValue = value; }
		}

		internal override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemComboBox();
		}

		internal override void OnClickButton(EditorButton button)
		{
			base.OnClickButton(button);
			if (button.Kind == ButtonPredefines.Combo)
				ShowDropDown();
		}

		private void ShowDropDown()
		{
			dropDown.Items.Clear();
			foreach (var item in Properties.Items)
			{
				var value = item;
				dropDown.Items.Add(GetDisplayText(item), null, (s, e) => EditValue = value);
			}
			dropDown.Show(this, 0, Height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				dropDown.Dispose();
			base.Dispose(disposing);
		}
	}
}
