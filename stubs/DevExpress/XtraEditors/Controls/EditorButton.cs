// Stand-in for DevExpress.XtraEditors.Controls.EditorButton: one button of a button editor.
namespace DevExpress.XtraEditors.Controls
{
	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; }

		/// <summary>The caption of the plain button that shows this one.</summary>
		internal string Caption
		{
			get { return Kind == ButtonPredefines.Combo ? "\u25BC" : Kind == ButtonPredefines.Plus ? "+" : "\u00D7"; }
		}
	}
}
