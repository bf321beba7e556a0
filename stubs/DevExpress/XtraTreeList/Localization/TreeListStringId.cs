// Stand-in for DevExpress.XtraTreeList.Localization.TreeListStringId: ids of the tree list's captions.
namespace DevExpress.XtraTreeList.Localization
{
	public enum TreeListStringId
	{
		PopupFilterAll,
		PopupFilterBlanks,
		PopupFilterNonBlanks
	}
}
