namespace Brarovo.Data
{
	/// <summary>The back-office setup service as the client sees it.</summary>
	public interface IBrarovoSetupService
	{
		/// <summary>The value of a server property, as text.</summary>
		ServiceCall<string> GetServerProperty(string name);
	}
}
