/*
 * Checks the initial state of ControlsVisibilityModel and its notifications, and how
 * BrarovoControlsLocalizer.Init replaces the active pivot grid and tree list localizers. The stub
 * localizers report "de-DE", which lets the test see that Init keeps the language already active
 * while putting in project captions. The active localizers are static, so they are reset to null
 * in a finally block.
 */
using System.Collections.Generic;
using Brarovo.UI.Common.Helpers;
using Brarovo.UI.Common.Localization;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraPivotGrid.Localization;
using DevExpress.XtraTreeList.Localization;
using Xunit;
using GuiRes = Brarovo.GuiCommon.Properties.Resources;

namespace Brarovo.UI.Common.Tests
{
    public class MiscTests
    {
        /// <summary>Records the notifications, including those the base constructor raises.</summary>
        private sealed class RecordingVisibilityModel : ControlsVisibilityModel
        {
            public readonly List<string> Raised = new List<string>();

            public RecordingVisibilityModel(bool isVisible) : base(isVisible)
            {
            }

            protected override void Changed(string propertyName)
            {
                Raised.Add(propertyName);
                base.Changed(propertyName);
            }
        }

        private sealed class GermanPivotGridLocalizer : PivotGridLocalizer
        {
            public override string Language => "de-DE";
        }

        private sealed class GermanTreeListLocalizer : TreeListLocalizer
        {
            public override string Language => "de-DE";
        }

        [Fact]
        public void HiddenModelHidesControlAndLayoutItemAndNotifiesBoth()
        {
            var model = new RecordingVisibilityModel(false);

            Assert.False(model.IsControlVisible);
            Assert.Equal(LayoutVisibility.Never, model.IsLayoutVisible);
            // Constructing with false raises IsControlVisible first, then IsLayoutVisible.
            Assert.Equal(new[] { "IsControlVisible", "IsLayoutVisible" }, model.Raised);
        }

        [Fact]
        public void InitPutsProjectCaptionsIntoPivotGridAndTreeList()
        {
            PivotGridLocalizer.Active = new GermanPivotGridLocalizer();
            TreeListLocalizer.Active = new GermanTreeListLocalizer();
            // The library text is read from the stock localizer before Init, for a string the
            // project does not override.
            var libraryCaption = new PivotGridResLocalizer().GetLocalizedString(PivotGridStringId.FilterHeadersCustomization);
            try
            {
                // Afterwards DataHeadersCustomization and the three tree-list filter strings come
                // from project resources, FilterHeadersCustomization keeps the library text, and
                // both localizers still report "de-DE".
                BrarovoControlsLocalizer.Init();

                var pivot = PivotGridLocalizer.Active;
                Assert.Equal(GuiRes.BrarovoPivotGridResLocalizer_DataHeadersCustomization,
                    pivot.GetLocalizedString(PivotGridStringId.DataHeadersCustomization));
                Assert.Equal(libraryCaption, pivot.GetLocalizedString(PivotGridStringId.FilterHeadersCustomization));
                Assert.Equal("de-DE", pivot.Language);

                var treeList = TreeListLocalizer.Active;
                Assert.Equal("de-DE", treeList.Language);
                Assert.Equal(GuiRes.BrarovoTreeListResLocalizer_PopupFilterAll, treeList.GetLocalizedString(TreeListStringId.PopupFilterAll));
                Assert.Equal(GuiRes.BrarovoTreeListResLocalizer_PopupFilterBlanks, treeList.GetLocalizedString(TreeListStringId.PopupFilterBlanks));
                Assert.Equal(GuiRes.BrarovoTreeListResLocalizer_PopupFilterNonBlanks, treeList.GetLocalizedString(TreeListStringId.PopupFilterNonBlanks));
            }
            finally
            {
                // The static Active localizers are cleared so that other tests start from the
                // library defaults.
                PivotGridLocalizer.Active = null;
                TreeListLocalizer.Active = null;
            }
        }
    }
}
