// Stand-in for DevExpress's DevExpress.Data.UnboundColumnType: the value type of a column with no field in the rows.
namespace DevExpress.Data
{
	public enum UnboundColumnType
	{
		Bound,
		DateTime,
		String
	}
}
