// Stand-in for DevExpress.XtraPivotGrid.Localization.PivotGridStringId: ids of the pivot grid's captions.
namespace DevExpress.XtraPivotGrid.Localization
{
	public enum PivotGridStringId
	{
		DataHeadersCustomization,
		FilterHeadersCustomization
	}
}
