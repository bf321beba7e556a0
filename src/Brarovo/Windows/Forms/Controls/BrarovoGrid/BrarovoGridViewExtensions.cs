using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;

namespace Brarovo.Windows.Forms.Controls.BrarovoGrid
{
	public static class BrarovoGridViewExtensions
	{
		/// <summary>The objects of the selected data rows that are of type T, in selection order.</summary>
		public static IList<T> GetSelectedRecords<T>(this ColumnView view)
		{
			return (view.GetSelectedRows() ?? new int[0]).Select(view.GetRow).OfType<T>().ToList();
		}
	}
}
