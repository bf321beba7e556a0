/*
 * Makes the menu item visible only when some non-deleted NonCashPaymentType has a payment system
 * with IsBraratroNet set.
 */
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.UI.Common;

namespace Brarovo.UI
{
	public class ExportToBraratroNetItemVisible : IMenuItemVisibleCondition
	{
		public bool IsVisible()
		{
			return EntityManager.INSTANCE.GetAllNotDeleted<NonCashPaymentType>(i => i.PaymentSystem != null && i.PaymentSystem.IsBraratroNet).Any();
		}
	}
}
