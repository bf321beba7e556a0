// Stand-in for DevExpress's DefaultBoolean: a setting that is on or left to the editor's default.
namespace DevExpress.Utils
{
	public enum DefaultBoolean
	{
		True,
		Default
	}
}
