// Stand-in for DevExpress.XtraEditors.Mask.MaskType: how an editor's EditMask is read.
namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType
	{
		None,
		RegEx
	}
}
