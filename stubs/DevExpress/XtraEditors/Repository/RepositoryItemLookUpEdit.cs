// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit: a lookup editor's data source,
// key and display fields, and the adapter that reads them (none without a data source).
using System.Collections;
using DevExpress.XtraEditors.ListControls;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
	{
		private object dataSource;
		private string valueMember = "";
		private string displayMember = "";

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; ResetAdapter(); }
		}

		public string ValueMember
		{
			get { return valueMember; }
			set { valueMember = value ?? ""; ResetAdapter(); }
		}

		public string DisplayMember
		{
			get { return displayMember; }
			set { displayMember = value ?? ""; ResetAdapter(); }
		}

		public HighlightStyle HighlightedItemStyle { get; set; }

		public LookUpListDataAdapter DataAdapter { get; private set; }

		private void ResetAdapter()
		{
			var list = dataSource as IList;
			DataAdapter = list == null ? null : new LookUpListDataAdapter(list, valueMember, displayMember);
			OnPropertiesChanged();
		}
	}
}
