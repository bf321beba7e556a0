// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit: the buttons and text style of a button editor.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		private TextEditStyles textEditStyle;

		public RepositoryItemButtonEdit()
		{
			Buttons = new EditorButtonCollection(OnPropertiesChanged);
		}

		public EditorButtonCollection Buttons { get; }

		public TextEditStyles TextEditStyle
		{
			get { return textEditStyle; }
			set { textEditStyle = value; OnPropertiesChanged(); }
		}

		/// <summary>Designer code lists every button itself, so its list replaces the editor's default button.</summary>
		public override void BeginInit()
		{
			base.BeginInit();
			Buttons.Clear();
		}
	}
}
