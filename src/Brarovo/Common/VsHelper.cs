using System.ComponentModel;

namespace Brarovo.Common
{
	public static class VsHelper
	{
		/// <summary>
		/// True when the application runs; false while the control is hosted by the forms designer
		/// (design time), where controls skip work such as creating loggers.
		/// </summary>
		public static bool IsRuntime
		{
			get { return LicenseManager.UsageMode == LicenseUsageMode.Runtime; }
		}
	}
}
