// Stand-in for DevExpress.XtraEditors.DXErrorProvider.ErrorInfo: the error text a record reports for a property.
namespace DevExpress.XtraEditors.DXErrorProvider
{
	public class ErrorInfo
	{
		/// <summary>Empty while the property has no error.</summary>
		public string ErrorText { get; set; } = string.Empty;
	}
}
