namespace Brarovo.Framework.Common
{
	public static class StringExtensions
	{
		/// <summary>Cuts the text to at most maxLength characters, ending it with an ellipsis when cut.</summary>
		public static string TrimWithEllipsis(this string text, int maxLength)
		{
			const string Ellipsis = "...";
			if (text == null || text.Length <= maxLength)
				return text;
			return text.Substring(0, maxLength - Ellipsis.Length) + Ellipsis;
		}
	}
}
