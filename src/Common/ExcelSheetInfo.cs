using System.Collections;
using System.Collections.Generic;

namespace Brarovo.UI.Common
{
	/// <summary>One sheet of an Excel export: its rows, its caption and the detail lines under the caption.</summary>
	public class ExcelSheetInfo
	{
		public IList Data { get; set; }

		public string Caption { get; set; }

		public IList<string> CaptionDetails { get; set; }
	}
}
