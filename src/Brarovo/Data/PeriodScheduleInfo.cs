using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Data
{
	/// <summary>A schedule as the editors show it: id (none for a new one), name and periods; equal when all three are.</summary>
	public class PeriodScheduleInfo
	{
		public PeriodScheduleInfo()
		{
		}

		public PeriodScheduleInfo(Guid? id, string name)
		{
			Id = id;
			Name = name;
		}

		public Guid? Id { get; }

		public string Name { get; }

		public List<PeriodItem> Periods { get; } = new List<PeriodItem>();

		public override bool Equals(object obj)
		{
			var other = obj as PeriodScheduleInfo;
			return other != null && Id == other.Id && Name == other.Name && Periods.SequenceEqual(other.Periods);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public override string ToString()
		{
			return Name ?? string.Empty;
		}
	}
}
