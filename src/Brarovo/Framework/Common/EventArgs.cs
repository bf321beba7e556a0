/*
 * Event data carrying one value of any type, set once when created.
 */
using System;

namespace Brarovo.Framework.Common
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}
}
