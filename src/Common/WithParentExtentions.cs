/*
 * Declares an Id/ParentId contract and a page-model interface adding an entity, name, settable
 * IsChanged flag and Changed event.
 */
using System;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.UI.Common
{
	public interface IWithParent
	{
		Guid Id { get; }
		Guid ParentId { get; }
	}

	public interface IPropertyPageModel : IWithParent
	{
		PersistedEntity Entity { get; }
		bool IsChanged { get; set; }
		string Name { get; }
		event EventHandler<EventArgs<bool>> Changed;
	}
}
