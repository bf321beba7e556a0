using System.Globalization;
using Brarovo.Data;

namespace Brarovo.Common
{
	public static class LocalizationHelper
	{
		/// <summary>True while the current UI culture is the locale's culture.</summary>
		public static bool IsCurrentCulture(BrarovoLocale locale)
		{
			return CultureInfo.CurrentUICulture.Name == locale.ToString().Replace('_', '-');
		}
	}
}
