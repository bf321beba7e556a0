// Stand-in for DevExpress.XtraPivotGrid.Localization.PivotGridResLocalizer: the library's own captions for the UI culture (here the ids' names).
using System.Globalization;

namespace DevExpress.XtraPivotGrid.Localization
{
	public class PivotGridResLocalizer : PivotGridLocalizer
	{
		public override string Language => CultureInfo.CurrentUICulture.Name;
	}
}
