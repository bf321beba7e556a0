// Stand-in for DevExpress.XtraEditors.Popup.PopupLookUpEditFormViewInfo: the rows and the one column
// (DisplayMember) of a lookup popup, its selection, search text, text format and appearances.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupLookUpEditFormViewInfo : PopupBaseFormViewInfo
	{
		private int selectedIndex = -1;

		public PopupLookUpEditFormViewInfo(PopupLookUpEditForm form)
			: base(form)
		{
		}

		/// <summary>The column headers (LookUpColumnHeaderObjectInfoArgs).</summary>
		public ArrayList Headers { get; } = new ArrayList();

		internal List<LookUpRowInfo> Rows { get; } = new List<LookUpRowInfo>();

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set { selectedIndex = value; Form.Invalidate(); }
		}

		/// <summary>The column that typing searches.</summary>
		public int AutoSearchHeaderIndex
		{
			get { return 0; }
		}

		public string SearchText { get; internal set; } = "";

		public StringFormat CellFormat { get; } = new StringFormat(StringFormatFlags.NoWrap)
		{
			LineAlignment = StringAlignment.Center,
			Trimming = StringTrimming.EllipsisCharacter
		};

		public AppearanceObject Appearance { get; } = new AppearanceObject();

		public AppearanceObject AppearanceGrid { get; } = new AppearanceObject
		{
			BackColor = SystemColors.Window,
			ForeColor = SystemColors.WindowText
		};

		internal int RowHeight
		{
			get { return Appearance.Font.Height + 4; }
		}

		internal bool IsSkinnedHighlight
		{
			get { return Form.OwnerEdit.Properties.HighlightedItemStyle == HighlightStyle.Skinned; }
		}

		/// <summary>The colour to paint for a system colour; without skins, the system colour itself.</summary>
		public Color GetSystemColor(Color color)
		{
			return color;
		}

		/// <summary>Lays out one row per data row, all of the given width.</summary>
		internal void CalcRows(int width)
		{
			var adapter = Form.OwnerEdit.Properties.DataAdapter;
			Headers.Clear();
			Headers.Add(new LookUpColumnHeaderObjectInfoArgs(new Rectangle(0, 0, width, RowHeight), StringAlignment.Near));
			Rows.Clear();
			for (var i = 0; i < adapter.Count; i++)
				Rows.Add(new LookUpRowInfo(i, new Rectangle(0, i * RowHeight, width, RowHeight), new[] { adapter.GetDisplayText(i) }));
		}
	}
}
