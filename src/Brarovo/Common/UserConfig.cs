using System.Drawing;

namespace Brarovo.Common
{
	/// <summary>
	/// The settings of the signed-in user. Instance is null until the application loads them.
	/// </summary>
	public class UserConfig
	{
		public static UserConfig Instance { get; set; }

		/// <summary>Back colour of the focused grid cell; Color.Empty keeps the grid's own.</summary>
		public static Color GridViewFocusedCellColor { get; set; } = Color.Empty;
	}
}
