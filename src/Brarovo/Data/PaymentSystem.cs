using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// A payment system that non-cash payment types go through.
	/// </summary>
	public class PaymentSystem : PersistedEntity
	{
		/// <summary>True for the Braratro net payment system.</summary>
		public bool IsBraratroNet { get; set; }
	}
}
