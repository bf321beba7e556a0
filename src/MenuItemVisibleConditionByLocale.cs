/*
 * Menu item visibility rule that shows the item only while the current culture matches the locale
 * fixed at construction.
 */
using Brarovo.UI.Common;
using Brarovo.Common;
using Brarovo.Data;

namespace Brarovo.UI {
    public class MenuItemVisibleConditionByLocale : IMenuItemVisibleCondition {
        private readonly BrarovoLocale locale;

        /// <summary>
        /// Private, so callers must supply a locale.
        /// </summary>
        private MenuItemVisibleConditionByLocale() {}

        public MenuItemVisibleConditionByLocale(BrarovoLocale locale) {
            this.locale = locale;
        }

        public bool IsVisible() {
            return LocalizationHelper.IsCurrentCulture(locale);
        }
    }
}
