// Stand-in for the back-office server that the client reaches through ServiceClientFactory:
// the setup service's server properties and the discount service, answered in process.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.BackOffice
{
	public class BackOfficeServer : IBrarovoSetupService, IDiscountService
	{
		private readonly Dictionary<Guid, DiscountPeriod> discountPeriods = new Dictionary<Guid, DiscountPeriod>();

		/// <summary>The server properties by name, filled by the server's owner.</summary>
		public IDictionary<string, string> ServerProperties { get; } = new Dictionary<string, string>();

		/// <summary>Makes this server the one the client's services talk to.</summary>
		public void PlugIn()
		{
			ServiceClientFactory.BrarovoSetupService = this;
			ServiceClientFactory.DiscountService = this;
		}

		public ServiceCall<string> GetServerProperty(string name)
		{
			return new ServiceCall<string>(() =>
			{
				lock (ServerProperties)
				{
					if (!ServerProperties.TryGetValue(name, out var value))
						throw new BrarovoException(string.Format("Unknown server property '{0}'.", name));
					return value;
				}
			});
		}

		/// <summary>
		/// Stores its own copy of the period (a name another stored period has is refused) and
		/// pushes a copy into the client's entity cache, as the server's change notification would.
		/// </summary>
		public ServiceCall<DiscountServiceResult> CreateOrUpdateDiscountPeriod(ByValue<DiscountPeriod> discountPeriod)
		{
			return new ServiceCall<DiscountServiceResult>(() =>
			{
				var sent = (DiscountPeriod)discountPeriod.Value.DeepClone(discountPeriod.Value.Id);
				lock (discountPeriods)
				{
					if (discountPeriods.Values.Any(p => p.Id != sent.Id && !p.Deleted && p.NameLocal == sent.NameLocal))
						throw new BrarovoException(string.Format("A discount period named '{0}' already exists.", sent.NameLocal));
					discountPeriods[sent.Id] = sent;
					EntityManager.INSTANCE.Put(sent.DeepClone(sent.Id));
				}
				return new DiscountServiceResult();
			});
		}
	}
}
