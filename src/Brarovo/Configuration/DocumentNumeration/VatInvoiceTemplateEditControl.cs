/*
 * Edits a VAT invoice numbering template of the form prefix-cashserver-session-order/datepart.
 * SetData splits a template string into the editors, and GetTemplate joins their text back in the
 * same order. Only the prefix and date-part editors accept input.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using log4net;

using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Helpers;
using Brarovo.UI.Common.Properties;

namespace Brarovo.Configuration.DocumentNumeration
{
	public partial class VatInvoiceTemplateEditControl : XtraUserControl
	{
		private readonly ILog log;

		private ILog Log { get { return log; } }

		public VatInvoiceTemplateEditControl()
		{
			InitializeComponent();
			// At design time this returns early, so the logger stays unassigned.
			if (!VsHelper.IsRuntime)
			{
				return;
			}

			log = LogFactory.Instance.GetLogger(typeof(VatInvoiceTemplateEditControl));
		}

		public void SetData(string template)
		{
			try
			{
				// For example, "A-1-2-3/Y" gives four parts, and the last part is split at its
				// first '/' into order "3" and date part "Y".
				var splittedStr = template.Split('-');
				if (splittedStr.Length != 4)
				{
					throw new ArgumentException(String.Format("Incorrect template: {0}", template));
				}

				var orderNum = splittedStr[3];
				var orderDateSplitIndex = orderNum.IndexOf('/');
				if (orderDateSplitIndex < 0)
				{
					throw new ArgumentException(String.Format("Incorrect template: {0}", template));
				}

				// Editors are assigned only after both checks pass, so a rejected or null template
				// leaves every editor unchanged.
				txtVatPrefix.Text = splittedStr[0];
				txtCashServerNum.Text = splittedStr[1];
				txtSessionNumber.Text = splittedStr[2];
				txtOrderNumber.Text = orderNum.Substring(0, orderDateSplitIndex);
				cmbDatePart.Text = orderNum.Substring(orderDateSplitIndex + 1);
			}
			catch (Exception e)
			{
				Log.Error(e);
				GuiUtil.ShowErrorMessage(this, String.Format(Resources.VatInvoiceTemplateEditControlParseError, template));
			}
		}

		public string GetTemplate()
		{
			// This uses the same layout SetData parses, so a template that parsed successfully
			// comes back unchanged.
			var template = String.Format("{0}-{1}-{2}-{3}/{4}",
				txtVatPrefix.Text, txtCashServerNum.Text, txtSessionNumber.Text,
				txtOrderNumber.Text, cmbDatePart.Text);
			return template;
		}
	}
}
