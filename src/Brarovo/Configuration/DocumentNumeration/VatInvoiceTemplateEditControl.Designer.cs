namespace Brarovo.Configuration.DocumentNumeration
{
	partial class VatInvoiceTemplateEditControl
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VatInvoiceTemplateEditControl));
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.txtCashServerNum = new DevExpress.XtraEditors.TextEdit();
			this.txtSessionNumber = new DevExpress.XtraEditors.TextEdit();
			this.cmbDatePart = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lblPrefix = new DevExpress.XtraEditors.LabelControl();
			this.lblCashServerNum = new DevExpress.XtraEditors.LabelControl();
			this.lblSessionNum = new DevExpress.XtraEditors.LabelControl();
			this.lblDatePart = new DevExpress.XtraEditors.LabelControl();
			this.lblOrderNum = new DevExpress.XtraEditors.LabelControl();
			this.txtOrderNumber = new Brarovo.Framework.UI.Common.BrarovoTextEdit();
			this.txtVatPrefix = new Brarovo.Framework.UI.Common.BrarovoTextEdit();
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtCashServerNum.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSessionNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbDatePart.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtOrderNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtVatPrefix.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.txtCashServerNum, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.txtSessionNumber, 2, 1);
			this.tableLayoutPanel.Controls.Add(this.cmbDatePart, 4, 1);
			this.tableLayoutPanel.Controls.Add(this.lblPrefix, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.lblCashServerNum, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.lblSessionNum, 2, 0);
			this.tableLayoutPanel.Controls.Add(this.lblDatePart, 4, 0);
			this.tableLayoutPanel.Controls.Add(this.txtOrderNumber, 3, 1);
			this.tableLayoutPanel.Controls.Add(this.lblOrderNum, 3, 0);
			this.tableLayoutPanel.Controls.Add(this.txtVatPrefix, 0, 1);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// txtCashServerNum
			// 
			resources.ApplyResources(this.txtCashServerNum, "txtCashServerNum");
			this.txtCashServerNum.Name = "txtCashServerNum";
			this.txtCashServerNum.Properties.ReadOnly = true;
			// 
			// txtSessionNumber
			// 
			resources.ApplyResources(this.txtSessionNumber, "txtSessionNumber");
			this.txtSessionNumber.Name = "txtSessionNumber";
			this.txtSessionNumber.Properties.ReadOnly = true;
			// 
			// cmbDatePart
			// 
			resources.ApplyResources(this.cmbDatePart, "cmbDatePart");
			this.cmbDatePart.Name = "cmbDatePart";
			this.cmbDatePart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbDatePart.Properties.Buttons"))))});
			this.cmbDatePart.Properties.Items.AddRange(new object[] {
				resources.GetString("cmbDatePart.Properties.Items"),
				resources.GetString("cmbDatePart.Properties.Items1")});
			this.cmbDatePart.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			// 
			// lblPrefix
			// 
			resources.ApplyResources(this.lblPrefix, "lblPrefix");
			this.lblPrefix.Name = "lblPrefix";
			// 
			// lblCashServerNum
			// 
			resources.ApplyResources(this.lblCashServerNum, "lblCashServerNum");
			this.lblCashServerNum.Name = "lblCashServerNum";
			// 
			// lblSessionNum
			// 
			resources.ApplyResources(this.lblSessionNum, "lblSessionNum");
			this.lblSessionNum.Name = "lblSessionNum";
			// 
			// lblDatePart
			// 
			resources.ApplyResources(this.lblDatePart, "lblDatePart");
			this.lblDatePart.Name = "lblDatePart";
			// 
			// lblOrderNum
			// 
			resources.ApplyResources(this.lblOrderNum, "lblOrderNum");
			this.lblOrderNum.Name = "lblOrderNum";
			// 
			// txtOrderNumber
			// 
			resources.ApplyResources(this.txtOrderNumber, "txtOrderNumber");
			this.txtOrderNumber.Name = "txtOrderNumber";
			this.txtOrderNumber.Properties.ReadOnly = true;
			// 
			// txtVatPrefix
			// 
			resources.ApplyResources(this.txtVatPrefix, "txtVatPrefix");
			this.txtVatPrefix.Name = "txtVatPrefix";
			this.txtVatPrefix.Properties.Mask.EditMask = resources.GetString("txtVatPrefix.Properties.Mask.EditMask");
			this.txtVatPrefix.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtVatPrefix.Properties.Mask.MaskType")));
			// 
			// VatInvoiceTemplateEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "VatInvoiceTemplateEditControl";
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtCashServerNum.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSessionNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbDatePart.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtOrderNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtVatPrefix.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private DevExpress.XtraEditors.TextEdit txtCashServerNum;
		private DevExpress.XtraEditors.TextEdit txtSessionNumber;
		private DevExpress.XtraEditors.ComboBoxEdit cmbDatePart;
		private DevExpress.XtraEditors.LabelControl lblPrefix;
		private DevExpress.XtraEditors.LabelControl lblCashServerNum;
		private DevExpress.XtraEditors.LabelControl lblSessionNum;
		private DevExpress.XtraEditors.LabelControl lblDatePart;
		private Brarovo.Framework.UI.Common.BrarovoTextEdit txtOrderNumber;
		private DevExpress.XtraEditors.LabelControl lblOrderNum;
		private Brarovo.Framework.UI.Common.BrarovoTextEdit txtVatPrefix;
	}
}
