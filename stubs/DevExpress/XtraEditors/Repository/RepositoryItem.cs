// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItem: the settings object behind an editor.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : Component
	{
	}
}
