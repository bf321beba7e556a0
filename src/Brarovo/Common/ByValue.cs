namespace Brarovo.Common
{
	/// <summary>Marks an argument that a service receives as a whole object, not as a reference to a stored one.</summary>
	public class ByValue<T>
	{
		public ByValue(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}
}
