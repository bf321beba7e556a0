// Stand-in for DevExpress's RepositoryItemDateEdit: the settings of a DateEdit.
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemDateEdit : RepositoryItem
	{
		/// <summary>True: the popup shows the Vista-style calendar, whose date is committed by its OK button.</summary>
		public DefaultBoolean VistaDisplayMode { get; set; } = DefaultBoolean.Default;

		/// <summary>Whether the Vista-style calendar edits the time of day.</summary>
		public DefaultBoolean VistaEditTime { get; set; } = DefaultBoolean.Default;
	}
}
