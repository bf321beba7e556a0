/*
 * Swaps the DevExpress pivot grid and tree list localizers for subclasses that return application
 * resource text for a few string ids and pass every other id to the base localizer; Init installs
 * both through the static Active properties.
 */
using DevExpress.Utils.Localization;
using DevExpress.XtraPivotGrid.Localization;
using DevExpress.XtraTreeList.Localization;

namespace Brarovo.UI.Common.Localization
{
    internal sealed class BrarovoPivotGridResLocalizer : PivotGridResLocalizer
    {
        /// <summary>
        /// This is read during construction, before Init assigns the new object to Active, so it
        /// keeps the language of the localizer being replaced.
        /// </summary>
        public override string Language { get; } = PivotGridLocalizer.Active.Language;

        public override string GetLocalizedString(PivotGridStringId id)
            => id == PivotGridStringId.DataHeadersCustomization
                ? Brarovo.GuiCommon.Properties.Resources.BrarovoPivotGridResLocalizer_DataHeadersCustomization
                : base.GetLocalizedString(id);
    }

    public sealed class BrarovoControlsLocalizer
    {
        public static void Init()
        {
            // A second call to Init copies the language from the previous instance, so the
            // language stays the same.
            PivotGridLocalizer.Active = new BrarovoPivotGridResLocalizer();
            TreeListLocalizer.Active = new BrarovoTreeListResLocalizer();
        }
    }

    internal sealed class BrarovoTreeListResLocalizer : TreeListResLocalizer
    {
        public override string Language { get; } = TreeListLocalizer.Active.Language;

        public override string GetLocalizedString(TreeListStringId id)
        {
            // Only the three filter popup ids get resource text; the rest use the base lookup.
            switch (id)
            {
                case TreeListStringId.PopupFilterAll:
                    return Brarovo.GuiCommon.Properties.Resources.BrarovoTreeListResLocalizer_PopupFilterAll;
                case TreeListStringId.PopupFilterBlanks:
                    return Brarovo.GuiCommon.Properties.Resources.BrarovoTreeListResLocalizer_PopupFilterBlanks;
                case TreeListStringId.PopupFilterNonBlanks:
                    return Brarovo.GuiCommon.Properties.Resources.BrarovoTreeListResLocalizer_PopupFilterNonBlanks;
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
