// Stand-in for DevExpress's DevExpress.Utils.OptionsLayoutBase: which parts of a layout are saved and restored.
namespace DevExpress.Utils
{
	public class OptionsLayoutBase
	{
		/// <summary>Every part of the layout.</summary>
		public static OptionsLayoutBase FullLayout { get; } = new OptionsLayoutBase();
	}
}
