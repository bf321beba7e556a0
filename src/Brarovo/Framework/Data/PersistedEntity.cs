using System;

namespace Brarovo.Framework.Data
{
	/// <summary>An entity stored by the back-office server.</summary>
	public class PersistedEntity
	{
		public Guid Id { get; set; }
	}
}
