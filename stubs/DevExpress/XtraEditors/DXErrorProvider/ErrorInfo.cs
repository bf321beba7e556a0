// Stand-in for DevExpress.XtraEditors.DXErrorProvider.ErrorInfo: where a record reports a property's error (the library reports none).
namespace DevExpress.XtraEditors.DXErrorProvider
{
	public class ErrorInfo
	{
	}
}
