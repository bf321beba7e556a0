// Stand-in for DevExpress.XtraTreeList.Localization.TreeListResLocalizer: the library's own captions for the UI culture (here the ids' names).
using System.Globalization;

namespace DevExpress.XtraTreeList.Localization
{
	public class TreeListResLocalizer : TreeListLocalizer
	{
		public override string Language => CultureInfo.CurrentUICulture.Name;
	}
}
