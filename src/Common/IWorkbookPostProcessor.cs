/*
 * Hook that receives an application object and a workbook, both untyped.
 */
namespace Brarovo.UI.Common
{
	public interface IWorkbookPostProcessor
	{
		void ProcessSheet(object appObj, object workbook);
	}
}
