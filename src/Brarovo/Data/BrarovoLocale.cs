namespace Brarovo.Data
{
	/// <summary>
	/// The locales the application is localized for, named after their culture (ru_RU is ru-RU).
	/// </summary>
	public enum BrarovoLocale
	{
		ru_RU,
		en_US
	}
}
