namespace Brarovo.Common
{
	/// <summary>A text kept in the local language.</summary>
	public class LocalizableValue
	{
		public LocalizableValue(string local)
		{
			Local = local;
		}

		public string Local { get; }

		public override string ToString()
		{
			return Local ?? string.Empty;
		}
	}
}
