using DevExpress.XtraEditors;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>The application's text editor.</summary>
	public class BrarovoTextEdit : TextEdit
	{
	}
}
