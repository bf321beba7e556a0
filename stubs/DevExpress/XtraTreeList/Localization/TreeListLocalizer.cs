// Stand-in for DevExpress.XtraTreeList.Localization.TreeListLocalizer: the tree list's captions and the active localizer.
using DevExpress.Utils.Localization;

namespace DevExpress.XtraTreeList.Localization
{
	public class TreeListLocalizer : XtraLocalizer<TreeListStringId>
	{
		private static TreeListLocalizer active;

		/// <summary>The localizer the tree list reads its captions from; the resource localizer until one is set.</summary>
		public static TreeListLocalizer Active
		{
			get { return active ?? (active = new TreeListResLocalizer()); }
			set { active = value; }
		}

		public override string Language => "English";
	}
}
