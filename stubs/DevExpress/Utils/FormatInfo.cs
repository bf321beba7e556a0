// Stand-in for DevExpress's DevExpress.Utils.FormatInfo and FormatType: how a column formats its values.
using System;

namespace DevExpress.Utils
{
	public enum FormatType
	{
		None,
		Numeric,
		DateTime,
		Custom
	}

	public class FormatInfo
	{
		public FormatType FormatType { get; set; }

		public string FormatString { get; set; } = string.Empty;

		public IFormatProvider Format { get; set; }

		/// <summary>The value as text: through the format string when there is one.</summary>
		public string GetDisplayText(object value)
		{
			if (value is IFormattable formattable && !string.IsNullOrEmpty(FormatString) && FormatType != FormatType.None)
				return formattable.ToString(FormatString, Format);
			return Convert.ToString(value, Format);
		}
	}
}
