/*
 * Entities with Deleted set stay in the cache; EntityManager.GetAllNotDeleted leaves them out.
 */
namespace Brarovo.Framework.Data
{
	public interface IDeletable
	{
		bool Deleted { get; }
	}
}
