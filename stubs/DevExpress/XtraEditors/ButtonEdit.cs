// Stand-in for DevExpress.XtraEditors.ButtonEdit: a text editor with a plain button on the right for each
// EditorButton; a click raises ButtonClick.
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class ButtonEdit : TextEdit
	{
		public event ButtonPressedEventHandler ButtonClick;

		public new RepositoryItemButtonEdit Properties
		{
			get { return (RepositoryItemButtonEdit)base.Properties; }
		}

		internal override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemButtonEdit();
		}

		internal override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			MaskBox.ReadOnly |= Properties.TextEditStyle != TextEditStyles.Standard;
			foreach (var old in Controls.OfType<Button>().ToList())
			{
				Controls.Remove(old);
				old.Dispose();
			}
			foreach (var editorButton in Properties.Buttons)
			{
				// Buttons here are child Windows Forms Buttons docked to the right, unlike
				// DevExpress, which paints editor buttons itself inside the editor.
				var button = new Button { Text = editorButton.Caption, Tag = editorButton, Dock = DockStyle.Right, Width = 20, TabStop = false };
				button.Click += (s, e) => OnClickButton(editorButton);
				Controls.Add(button);
			}
			MaskBox.BringToFront();
		}

		internal virtual void OnClickButton(EditorButton button)
		{
			var handler = ButtonClick;
			if (handler != null)
				handler(this, new ButtonPressedEventArgs(button));
		}
	}
}
