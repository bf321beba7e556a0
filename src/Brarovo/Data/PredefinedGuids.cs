using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>Entities with ids fixed in every database.</summary>
	public static class PredefinedGuids
	{
		/// <summary>The service product that carries discounts.</summary>
		public static readonly PersistedEntity DISCOUNT_SERVICE_GUID = new PersistedEntity { Id = new Guid("5d1a7c3e-0b6f-4e2a-9c4d-2f8e61b0a901") };
	}
}
