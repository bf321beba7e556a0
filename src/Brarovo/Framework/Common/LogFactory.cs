/*
 * One shared instance hands out log4net loggers named after the given type.
 */
using System;
using log4net;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Gives log4net loggers.
	/// </summary>
	public class LogFactory
	{
		public static readonly LogFactory Instance = new LogFactory();

		public ILog GetLogger(Type type)
		{
			return LogManager.GetLogger(type);
		}
	}
}
