// Stand-in for DevExpress's DefaultBoolean: a three-state setting (on, off, or the editor's default).
namespace DevExpress.Utils
{
	public enum DefaultBoolean
	{
		True,
		False,
		Default
	}
}
