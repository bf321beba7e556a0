/*
 * Hooks a combo box's Plus and Delete buttons to create or edit a DiscountPeriod schedule through
 * ScheduleEditControl. The result is saved via the discount service, then the items are reloaded
 * from all non-deleted periods and the saved one is selected. isMenuChangesPeriod chooses the item
 * shape: ValueWithDescription wrappers with a leading empty entry, ordered by name, or raw
 * PeriodScheduleInfo objects in EntityManager order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using Brarovo.UI.Common.Helpers;
using System.Windows.Forms;

namespace Brarovo.UI.Common.Schedules
{
	public class PeriodScheduleComboBoxWrapper
	{
		private readonly ComboBoxEdit comboBoxEdit;
		private readonly bool isMenuChangesPeriod;

		public PeriodScheduleComboBoxWrapper(ComboBoxEdit comboBoxEdit, bool isMenuChangesPeriod)
		{
			this.comboBoxEdit = comboBoxEdit;
			this.isMenuChangesPeriod = isMenuChangesPeriod;
			comboBoxEdit.ButtonClick += OnButtonClick;
		}

		private void OnButtonClick(object sender, ButtonPressedEventArgs e)
		{
			// The Delete button opens the editor on the selected period; it does not remove it.
			if (e.Button.Kind.NotIn(ButtonPredefines.Plus, ButtonPredefines.Delete))
				return;

			PeriodScheduleInfo period = null;
			DiscountPeriod discountPeriod;
			if (e.Button.Kind == ButtonPredefines.Plus)
			{
				period = new PeriodScheduleInfo();
				// Plus starts from a blank schedule and a fresh Id, which
				// CreateOrUpdateDiscountPeriod receives below.
				discountPeriod = new DiscountPeriod { Id = Guid.NewGuid() };
			}
			else
			{
				if (isMenuChangesPeriod)
				{
					var selectedValue = comboBoxEdit.EditValue as ValueWithDescription<PeriodScheduleInfo>;
					if (selectedValue != null)
						period = selectedValue.Value;
				}
				else
					period = comboBoxEdit.SelectedItem as PeriodScheduleInfo;

				if (period == null)
					return;

				discountPeriod = EntityManager.INSTANCE.Get<DiscountPeriod>(period.Id.GetValueOrFakeDefault());
				// If the stored entity's schedule differs from the combo item, the user must
				// confirm before editing; any answer but Yes cancels.
				if (!discountPeriod.ExtractPeriodScheduleInfo().Equals(period) &&
						DialogResult.Yes != GuiUtil.ShowWarningMessage(comboBoxEdit, string.Format(Properties.Resources.EditorScheduleChangedWarning, period.Name)))
					return;
				// Changes go to a deep clone with the same Id, not to the entity returned by
				// EntityManager.
				discountPeriod = (DiscountPeriod)discountPeriod.DeepClone(discountPeriod.Id);
			}
			var pScheduleInfo = ScheduleEditControl.ShowDialog(comboBoxEdit, period);
			if (pScheduleInfo == null)
				return;
			discountPeriod.Name = new LocalizableValue(pScheduleInfo.Name);
			discountPeriod.Periods.Clear();
			discountPeriod.Periods.AddRange(pScheduleInfo.Periods);
			var serviceCall = ServiceClientFactory.DiscountService.CreateOrUpdateDiscountPeriod(new ByValue<DiscountPeriod>(discountPeriod));
			var helper = new AsyncCallHelper<DiscountServiceResult>(comboBoxEdit);
			if (!helper.Call(serviceCall))
				return;

			// Reached only after the service call succeeds; the list is rebuilt from
			// EntityManager's non-deleted periods.
			comboBoxEdit.Properties.Items.Clear();
			var periodScheduleInfos =
				EntityManager.INSTANCE.GetAllNotDeleted<DiscountPeriod>().Select(dp =>
				{
					var psInfo = new PeriodScheduleInfo(dp.Id, dp.NameLocal);
					psInfo.Periods.AddRange(dp.Periods);
					return psInfo;
				});
			if (isMenuChangesPeriod)
			{
				comboBoxEdit.Properties.Items.Add(ValueWithDescription<PeriodScheduleInfo>.CreateEmpty());
				comboBoxEdit.Properties.Items.AddRange(
					periodScheduleInfos.OrderBy(psi => psi.Name).Select(p => new ValueWithDescription<PeriodScheduleInfo>(p)).ToArray());
				comboBoxEdit.EditValue = new ValueWithDescription<PeriodScheduleInfo>(discountPeriod.ExtractPeriodScheduleInfo());
			}
			else
			{
				comboBoxEdit.Properties.Items.AddRange(periodScheduleInfos.ToList());
				comboBoxEdit.EditValue = discountPeriod.ExtractPeriodScheduleInfo();
			}
		}
	}
}
