using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>A discount schedule stored by the back-office server.</summary>
	public class DiscountPeriod : PersistedEntity, IDeletable
	{
		public LocalizableValue Name { get; set; }

		public string NameLocal => Name?.Local;

		public List<PeriodItem> Periods { get; } = new List<PeriodItem>();

		public bool Deleted { get; set; }

		/// <summary>A copy under the given id that shares no list with this one.</summary>
		public PersistedEntity DeepClone(Guid id)
		{
			var clone = new DiscountPeriod { Id = id, Name = Name == null ? null : new LocalizableValue(Name.Local), Deleted = Deleted };
			clone.Periods.AddRange(Periods);
			return clone;
		}

		public PeriodScheduleInfo ExtractPeriodScheduleInfo()
		{
			var info = new PeriodScheduleInfo(Id, NameLocal);
			info.Periods.AddRange(Periods);
			return info;
		}
	}
}
