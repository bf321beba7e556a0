using System;
using System.Globalization;

namespace Brarovo.Framework.Common.Currency
{
	/// <summary>
	/// Money in the currency of the current culture: its text and rounding to the currency's
	/// smallest unit (its number of decimal digits).
	/// </summary>
	public static class CurrencyHelper
	{
		/// <summary>The amount with the currency's decimal digits and separators, without the symbol.</summary>
		public static string MoneyToString(decimal value)
		{
			var currency = NumberFormatInfo.CurrentInfo;
			var format = (NumberFormatInfo)currency.Clone();
			format.NumberDecimalDigits = currency.CurrencyDecimalDigits;
			format.NumberDecimalSeparator = currency.CurrencyDecimalSeparator;
			format.NumberGroupSeparator = currency.CurrencyGroupSeparator;
			format.NumberGroupSizes = currency.CurrencyGroupSizes;
			return value.ToString("N", format);
		}

		/// <summary>
		/// Rounds to the currency's smallest unit: half a unit goes away from zero, or with roundUp
		/// any part of a unit goes up.
		/// </summary>
		public static decimal CurrencySpecificMoneyRound(decimal value, bool roundUp)
		{
			var digits = NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
			if (!roundUp)
				return Math.Round(value, digits, MidpointRounding.AwayFromZero);
			var unit = (decimal)Math.Pow(10, digits);
			return Math.Ceiling(value * unit) / unit;
		}
	}
}
