/*
 * A date editor that supplies its own repository item and picks its own popup calendar by display
 * mode.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Date editor whose calendar asks its <see cref="RepositoryItemBrarovoDateEdit"/> for the Today date.
    /// </summary>
    public class BrarovoDateEdit : DateEdit
    {
        /// <summary>
        /// The cast holds because CreateRepositoryItem returns a RepositoryItemBrarovoDateEdit.
        /// </summary>
        public new RepositoryItemBrarovoDateEdit Properties => (RepositoryItemBrarovoDateEdit)base.Properties;

        protected override RepositoryItemDateEdit CreateRepositoryItem()
        {
            return new RepositoryItemBrarovoDateEdit();
        }

        protected override PopupDateEditForm CreatePopupForm()
        {
            // Only True gives the Vista-style calendar; False and Default give the classic one.
            if (Properties.VistaDisplayMode == DefaultBoolean.True)
                return new BrarovoVistaPopupDateEditForm(this);
            return new BrarovoPopupDateEditForm(this);
        }
    }
}
