namespace Brarovo.Common
{
	/// <summary>A value shown in a list by its text; the empty entry has no value and no text. Equal when the values are.</summary>
	public class ValueWithDescription<T>
	{
		public ValueWithDescription(T value)
		{
			Value = value;
		}

		public T Value { get; }

		public static ValueWithDescription<T> CreateEmpty()
		{
			return new ValueWithDescription<T>(default(T));
		}

		public override bool Equals(object obj)
		{
			var other = obj as ValueWithDescription<T>;
			return other != null && Equals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value == null ? string.Empty : Value.ToString();
		}
	}
}
