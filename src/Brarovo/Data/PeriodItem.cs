using System;

namespace Brarovo.Data
{
	/// <summary>One period of a discount schedule: a day of the week and a time of day range.</summary>
	public sealed class PeriodItem
	{
		public PeriodItem(DayOfWeek day, TimeSpan from, TimeSpan to)
		{
			Day = day;
			From = from;
			To = to;
		}

		public DayOfWeek Day { get; }

		public TimeSpan From { get; }

		public TimeSpan To { get; }

		public override bool Equals(object obj)
		{
			var other = obj as PeriodItem;
			return other != null && Day == other.Day && From == other.From && To == other.To;
		}

		public override int GetHashCode()
		{
			return ((int)Day * 397) ^ From.GetHashCode() ^ (To.GetHashCode() * 31);
		}
	}
}
