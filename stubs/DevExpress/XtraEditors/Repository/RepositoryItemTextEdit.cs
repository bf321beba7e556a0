// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemTextEdit: a text editor's settings; changes
// reach the editor at once, or at EndInit while the designer code fills them.
using System.ComponentModel;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemTextEdit : RepositoryItem, ISupportInitialize
	{
		private bool readOnly;
		private int initCount;

		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; OnPropertiesChanged(); }
		}

		public MaskProperties Mask { get; } = new MaskProperties();

		internal TextEdit OwnerEdit { get; set; }

		internal void OnPropertiesChanged()
		{
			if (initCount == 0 && OwnerEdit != null)
				OwnerEdit.OnPropertiesChanged();
		}

		public virtual void BeginInit()
		{
			initCount++;
		}

		public virtual void EndInit()
		{
			initCount--;
			OnPropertiesChanged();
		}
	}
}
