// Stand-in for DevExpress.XtraEditors.Controls.TextEditStyles: whether a button editor's text box takes typing.
namespace DevExpress.XtraEditors.Controls
{
	public enum TextEditStyles
	{
		Standard,
		HideTextEditor
	}
}
