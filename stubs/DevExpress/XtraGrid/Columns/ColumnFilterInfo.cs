// Stand-in for DevExpress.XtraGrid.Columns.ColumnFilterInfo: a filter criteria string of the form
// [Field]='a' OR [Field]='b', matched against the rows' field values as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Data;

namespace DevExpress.XtraGrid.Columns
{
	public class ColumnFilterInfo
	{
		private static readonly Regex Term = new Regex(@"^\s*\[(?<field>[^\]]+)\]\s*=\s*'(?<value>(?:[^']|'')*)'\s*$");

		public ColumnFilterInfo(string filterString)
		{
			FilterString = filterString;
		}

		public string FilterString { get; }

		/// <summary>True when the row matches any of the OR-ed terms.</summary>
		internal Func<object, bool> CreatePredicate()
		{
			var terms = Regex.Split(FilterString, @"\s+OR\s+(?=(?:[^']*'[^']*')*[^']*$)", RegexOptions.IgnoreCase)
				.Select(term =>
				{
					var match = Term.Match(term);
					if (!match.Success)
						throw new FormatException("Unsupported filter criteria: " + FilterString);
					return new { Field = match.Groups["field"].Value, Value = match.Groups["value"].Value.Replace("''", "'") };
				}).ToList();
			return row => terms.Any(t => Convert.ToString(DataController.GetRowValue(row, t.Field), CultureInfo.InvariantCulture) == t.Value);
		}
	}
}
