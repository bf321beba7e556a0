// Stand-in for DevExpress's DevExpress.Data.Mask.NumericFormatter: expands a standard numeric format such as
// "n2" into its custom pattern for a culture ("#,##0.00;-#,##0.00"); a custom format comes back as it is.
using System;
using System.Globalization;

namespace DevExpress.Data.Mask
{
	public static class NumericFormatter
	{
		public static string Expand(string formatString, CultureInfo culture)
		{
			if (string.IsNullOrEmpty(formatString))
				return formatString;
			var nf = culture.NumberFormat;
			char kind = char.ToLowerInvariant(formatString[0]);
			int digits = -1;
			if ("cdfnp".IndexOf(kind) < 0 || formatString.Length > 1 && !int.TryParse(formatString.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out digits))
				return formatString;
			if (digits < 0)
				digits = kind == 'c' ? nf.CurrencyDecimalDigits : kind == 'p' ? nf.PercentDecimalDigits : kind == 'd' ? 1 : nf.NumberDecimalDigits;
			string number = "#,##0" + (digits > 0 && kind != 'd' ? "." + new string('0', digits) : string.Empty);
			switch (kind)
			{
				case 'd':
					return new string('0', Math.Max(1, digits)) + ";-" + new string('0', Math.Max(1, digits));
				case 'f':
					number = number.Substring(4);
					return number + ";-" + number;
				case 'p':
					return number + "%;-" + number + "%";
				case 'c':
					var symbol = "\"" + nf.CurrencySymbol + "\"";
					var space = nf.CurrencyPositivePattern >= 2 ? " " : string.Empty;
					var positive = nf.CurrencyPositivePattern % 2 == 0 ? symbol + space + number : number + space + symbol;
					return positive + ";-" + positive;
				default:
					return number + ";-" + number;
			}
		}
	}
}
