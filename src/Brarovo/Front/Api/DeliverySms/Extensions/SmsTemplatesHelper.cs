/*
 * Static helpers that delegate money formatting and currency-specific rounding to CurrencyHelper,
 * and format dates.
 */
using Brarovo.Framework.Common.Currency;
using System;

namespace Brarovo.Front.Api.DeliverySms.Extensions
{
	public static class SmsTemplatesHelper
	{
		public static string MoneyToString(decimal value)
		{
			return CurrencyHelper.MoneyToString(value);
		}
		
		public static decimal RoundMoney(decimal value)
		{
			return CurrencyHelper.CurrencySpecificMoneyRound(value, false);
		}

		public static string GeneralShortDateFormat(DateTime dateTime)
		{
			// "g" is the current culture's short date plus short time pattern.
			return dateTime.ToString("g");
		}
	}
}
