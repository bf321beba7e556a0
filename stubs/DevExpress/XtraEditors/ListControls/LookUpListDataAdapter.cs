// Stand-in for DevExpress.XtraEditors.ListControls.LookUpListDataAdapter: reads a lookup editor's rows,
// keys (ValueMember) and display texts (DisplayMember) from its data source list.
using System;
using System.Collections;
using System.ComponentModel;

namespace DevExpress.XtraEditors.ListControls
{
	public class LookUpListDataAdapter
	{
		private readonly IList rows;
		private readonly string valueMember;
		private readonly string displayMember;

		internal LookUpListDataAdapter(IList rows, string valueMember, string displayMember)
		{
			this.rows = rows;
			this.valueMember = valueMember;
			this.displayMember = displayMember;
		}

		internal int Count
		{
			get { return rows.Count; }
		}

		/// <summary>The key of the row: its ValueMember field, or the row itself without one.</summary>
		public object GetKeyValue(int rowIndex)
		{
			return GetField(rowIndex, valueMember);
		}

		internal string GetDisplayText(int rowIndex)
		{
			return Convert.ToString(GetField(rowIndex, displayMember));
		}

		internal int FindKeyIndex(object key)
		{
			for (var i = 0; i < rows.Count; i++)
			{
				if (Equals(GetKeyValue(i), key))
					return i;
			}
			return -1;
		}

		private object GetField(int rowIndex, string member)
		{
			if (rowIndex < 0 || rowIndex >= rows.Count)
				return null;
			var row = rows[rowIndex];
			if (string.IsNullOrEmpty(member) || row == null)
				return row;
			var property = TypeDescriptor.GetProperties(row)[member];
			if (property == null)
				throw new ArgumentException(string.Format("The data source has no field named {0}.", member));
			return property.GetValue(row);
		}
	}
}
