// Stand-in for DevExpress.Utils.Localization.XtraLocalizer<T>: captions by string id.
namespace DevExpress.Utils.Localization
{
	public abstract class XtraLocalizer<T> where T : struct
	{
		public abstract string Language { get; }

		/// <summary>The caption for the id; the stand-in holds no captions, so each id answers its own name.</summary>
		public virtual string GetLocalizedString(T id)
		{
			return id.ToString();
		}
	}
}
