using System.Windows.Forms;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// The application's main form, set by the application when it starts, and whether it is closing.
	/// </summary>
	public static class MainFormInstance
	{
		public static Form MainForm { get; set; }

		public static bool IsClosing { get; set; }
	}
}
