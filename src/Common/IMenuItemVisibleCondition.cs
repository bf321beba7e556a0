namespace Brarovo.UI.Common
{
	/// <summary>
	/// Decides whether a menu item is shown; asked each time the menu is built.
	/// </summary>
	public interface IMenuItemVisibleCondition
	{
		bool IsVisible();
	}
}
