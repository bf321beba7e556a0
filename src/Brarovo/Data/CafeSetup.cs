using System;

namespace Brarovo.Data
{
	/// <summary>The settings of the cafe the application works for.</summary>
	public class CafeSetup
	{
		public static readonly CafeSetup INSTANCE = new CafeSetup();

		/// <summary>Start of the open accounting period: no document may be dated earlier; null when not set.</summary>
		public DateTime? PeriodStartDate { get; set; }
	}
}
