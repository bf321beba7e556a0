using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>A product or service on sale.</summary>
	public class Product : PersistedEntity
	{
	}
}
