using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Data
{
	/// <summary>
	/// The client's in-memory cache of the entities that the server has sent.
	/// </summary>
	public class EntityManager
	{
		public static readonly EntityManager INSTANCE = new EntityManager();

		private readonly Dictionary<Guid, PersistedEntity> entities = new Dictionary<Guid, PersistedEntity>();

		/// <summary>Puts an entity into the cache, replacing the one with the same id.</summary>
		public void Put(PersistedEntity entity)
		{
			lock (entities)
				entities[entity.Id] = entity;
		}

		public T Get<T>(Guid id) where T : PersistedEntity
		{
			lock (entities)
				return entities.TryGetValue(id, out var entity) ? entity as T : null;
		}

		public IList<T> GetAllNotDeleted<T>() where T : PersistedEntity
		{
			return GetAllNotDeleted<T>(e => true);
		}

		public IList<T> GetAllNotDeleted<T>(Func<T, bool> predicate) where T : PersistedEntity
		{
			lock (entities)
				return entities.Values.OfType<T>().Where(e => !(e is IDeletable d && d.Deleted)).Where(predicate).ToList();
		}
	}
}
