namespace Brarovo.Data
{
	/// <summary>The discount service's answer to a call that succeeded.</summary>
	public class DiscountServiceResult
	{
	}
}
