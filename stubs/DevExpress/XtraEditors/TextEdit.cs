// Stand-in for DevExpress.XtraEditors.TextEdit: a plain text box inside a control, with its settings in
// Properties; user input that the mask refuses is undone.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class TextEdit : Control
	{
		private readonly RepositoryItemTextEdit properties;
		private object editValue;
		private string acceptedText = "";
		private bool showingText;

		public TextEdit()
		{
			MaskBox = new TextBox { Dock = DockStyle.Fill };
			MaskBox.TextChanged += OnBoxTextChanged;
			Controls.Add(MaskBox);
			properties = CreateProperties();
			properties.OwnerEdit = this;
			OnPropertiesChanged();
		}

		/// <summary>The text box the user types into.</summary>
		internal TextBox MaskBox { get; }

		public RepositoryItemTextEdit Properties
		{
			get { return properties; }
		}

		public object EditValue
		{
			get { return editValue; }
			set
			{
				editValue = value;
				ShowText(GetDisplayText(value));
			}
		}

		public override string Text
		{
			get { return MaskBox.Text; }
			set { EditValue = value; }
		}

		protected override Size DefaultSize
		{
			get { return new Size(100, 24); }
		}

		internal virtual RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemTextEdit();
		}

		internal virtual void OnPropertiesChanged()
		{
			MaskBox.ReadOnly = properties.ReadOnly;
		}

		internal virtual string GetDisplayText(object value)
		{
			return Convert.ToString(value);
		}

		/// <summary>Text the user typed and the mask accepted; a plain editor takes it as its value.</summary>
		internal virtual void OnUserInput(string text)
		{
			editValue = text;
		}

		private void ShowText(string text)
		{
			showingText = true;
			try
			{
				MaskBox.Text = text;
				acceptedText = text;
			}
			finally
			{
				showingText = false;
			}
			OnTextChanged(EventArgs.Empty);
		}

		private void OnBoxTextChanged(object sender, EventArgs e)
		{
			if (showingText)
				return;
			if (!properties.Mask.Accepts(MaskBox.Text))
			{
				var caret = MaskBox.SelectionStart - (MaskBox.Text.Length - acceptedText.Length);
				ShowText(acceptedText);
				MaskBox.SelectionStart = Math.Max(0, Math.Min(caret, acceptedText.Length));
				return;
			}
			acceptedText = MaskBox.Text;
			OnUserInput(MaskBox.Text);
			OnTextChanged(EventArgs.Empty);
		}
	}
}
