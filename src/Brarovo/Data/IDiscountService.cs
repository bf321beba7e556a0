using Brarovo.Common;

namespace Brarovo.Data
{
	/// <summary>The back-office discount service as the client sees it.</summary>
	public interface IDiscountService
	{
		/// <summary>Stores a new or changed discount period; the server pushes the stored one back into the entity cache.</summary>
		ServiceCall<DiscountServiceResult> CreateOrUpdateDiscountPeriod(ByValue<DiscountPeriod> discountPeriod);
	}
}
