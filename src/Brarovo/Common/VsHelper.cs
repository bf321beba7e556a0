using System.ComponentModel;

namespace Brarovo.Common
{
	public static class VsHelper
	{
		/// <summary>
		/// True only while the control is hosted by the forms designer (design time), where controls
		/// skip work such as creating loggers; false when the application runs.
		/// </summary>
		public static bool IsRuntime
		{
			get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
		}
	}
}
