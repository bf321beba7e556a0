using System;
using System.Collections.Generic;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>The application's tabs: their captions and which one is current.</summary>
	public class TabManager
	{
		public static readonly TabManager INSTANCE = new TabManager();

		private readonly Dictionary<Guid, string> captions = new Dictionary<Guid, string>();
		private Guid? currentTabId;

		/// <summary>Adds or renames a tab and makes it current.</summary>
		public void OpenTab(Guid tabId, string caption)
		{
			captions[tabId] = caption;
			currentTabId = tabId;
		}

		/// <summary>Throws when no tab is open.</summary>
		public Guid GetCurrentTabId()
		{
			if (currentTabId == null)
				throw new InvalidOperationException("No tab is open");
			return currentTabId.Value;
		}

		public string GetTabCaption(Guid tabId)
		{
			string caption;
			if (!captions.TryGetValue(tabId, out caption))
				throw new KeyNotFoundException("Unknown tab " + tabId);
			return caption;
		}
	}
}
