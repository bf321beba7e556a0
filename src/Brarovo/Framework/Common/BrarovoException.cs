/*
 * An exception of the framework that carries only a message.
 */
using System;

namespace Brarovo.Framework.Common
{
	public class BrarovoException : Exception
	{
		public BrarovoException(string message) : base(message)
		{
		}
	}
}
