namespace Brarovo.Common.Extensions
{
	public static class NullableExtensions
	{
		/// <summary>The value, or the type's default when there is none.</summary>
		public static T GetValueOrFakeDefault<T>(this T? value) where T : struct
		{
			return value.GetValueOrDefault();
		}
	}
}
