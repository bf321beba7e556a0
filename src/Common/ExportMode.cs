/*
 * Internal enum with three export modes: Simple, FlatPaging and GroupPaging.
 */
namespace Brarovo.UI.Common
{
	internal enum ExportMode
	{
		Simple,
		FlatPaging,
		GroupPaging
	}
}
