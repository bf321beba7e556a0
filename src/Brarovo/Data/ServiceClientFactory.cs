namespace Brarovo.Data
{
	/// <summary>
	/// The clients of the back-office services. The application plugs in the connection to its
	/// server at start-up; until then a service is null.
	/// </summary>
	public static class ServiceClientFactory
	{
		public static IBrarovoSetupService BrarovoSetupService { get; set; }

		public static IDiscountService DiscountService { get; set; }
	}
}
