// Stand-in for DevExpress.XtraEditors.Popup.PopupBaseFormViewInfo: the layout state of a popup form.
namespace DevExpress.XtraEditors.Popup
{
	public class PopupBaseFormViewInfo
	{
		public PopupBaseFormViewInfo(PopupLookUpEditForm form)
		{
			Form = form;
		}

		public PopupLookUpEditForm Form { get; }
	}
}
