// Stand-in for DevExpress.XtraEditors.HighlightStyle: how a lookup popup marks its selected row; without
// skins Default draws as a plain highlight fill, Skinned as a skin-coloured bar.
namespace DevExpress.XtraEditors
{
	public enum HighlightStyle
	{
		Default,
		Skinned
	}
}
