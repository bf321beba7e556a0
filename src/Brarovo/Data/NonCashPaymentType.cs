using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// A non-cash kind of payment, optionally tied to a payment system.
	/// </summary>
	public class NonCashPaymentType : PersistedEntity, IDeletable
	{
		public bool Deleted { get; set; }

		public PaymentSystem PaymentSystem { get; set; }
	}
}
