// Stand-in for DevExpress.Utils.Localization.XtraLocalizer<T>: a table of captions by string id.
using System.Collections.Generic;

namespace DevExpress.Utils.Localization
{
	public abstract class XtraLocalizer<T> where T : struct
	{
		private readonly Dictionary<T, string> strings = new Dictionary<T, string>();

		protected XtraLocalizer()
		{
			PopulateStringTable();
		}

		public abstract string Language { get; }

		protected abstract void PopulateStringTable();

		protected void AddString(T id, string text)
		{
			strings[id] = text;
		}

		/// <summary>The caption for the id; an id without a caption answers its own name.</summary>
		public virtual string GetLocalizedString(T id)
		{
			return strings.TryGetValue(id, out var text) ? text : id.ToString();
		}
	}
}
