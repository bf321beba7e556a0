// Stand-in for DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer: the pivot grid's captions and the active localizer.
using DevExpress.Utils.Localization;

namespace DevExpress.XtraPivotGrid.Localization
{
	public class PivotGridLocalizer : XtraLocalizer<PivotGridStringId>
	{
		private static PivotGridLocalizer active;

		/// <summary>The localizer the pivot grid reads its captions from; the resource localizer until one is set.</summary>
		public static PivotGridLocalizer Active
		{
			get { return active ?? (active = new PivotGridResLocalizer()); }
			set { active = value; }
		}

		public override string Language => "English";
	}
}
