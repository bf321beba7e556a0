using Brarovo.UI.Common.ControlExtentions;
using Brarovo.UI.Common.EditRecords;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraLayout.Utils;

namespace Brarovo.UI.Common.Helpers
{
    /// <summary>
    /// Модель видимости контрола.
    /// Она нужна т.к. контрол не может быть скрыт одновременно и графически и логически
    /// Когда контрол скрывается с помощью свойства Visibility, таблица перестаёт дружить с контролом
    /// Если контрол скрывать с помощью layoutControl.ItemForControlName.Visibility, таблица и связанные с ней методы с контролом дружат и логика работает отлично
    /// </summary>
    public class ControlsVisibilityModel : EditRecord
    {
        private LayoutVisibility isLayoutVisible;

        private bool isControlVisible;

        /// <summary>
        /// Видимость элемента layoutControl с которым логически(а не графически) работать.
        /// </summary>
        public LayoutVisibility IsLayoutVisible
        {
            get { return isLayoutVisible; }
            // The setter is private, so the value is fixed at construction; a change notification
            // is still raised for every assignment, including the one made by the constructor.
            private set { isLayoutVisible = value; Changed("IsLayoutVisible"); }
        }

        /// <summary>
        /// Графическая видимость контрола
        /// </summary>
        public bool IsControlVisible
        {
            get { return isControlVisible; }
            private set { isControlVisible = value; Changed("IsControlVisible"); }
        }

        /// <summary>
        /// Both visibilities start from the same flag, so the control and its layout item are never
        /// out of step unless a derived class changes them.
        /// </summary>
        public ControlsVisibilityModel(bool isVisible)
        {
            IsControlVisible = isVisible;
            IsLayoutVisible = isVisible.ToLayoutVisibility();
        }

        /// <summary>
        /// Left empty so the model never reports a validation error for any property.
        /// </summary>
        public override void GetPropertyError(string propertyName, ErrorInfo info)
        {
        }
    }
}
