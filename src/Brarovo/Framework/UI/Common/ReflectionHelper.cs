using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Late-bound property access, as automation objects are driven without their interop assemblies.
	/// </summary>
	public static class ReflectionHelper
	{
		/// <summary>
		/// With arguments, a property that takes none is read first and its default member is then
		/// indexed (as automation does for <c>Cells[row, column]</c>).
		/// </summary>
		public static object GetProperty(object target, string name, params object[] args)
		{
			if (args.Length > 0 && !Marshal.IsComObject(target)
				&& !target.GetType().GetProperties().Any(p => p.Name == name && p.GetIndexParameters().Length > 0))
			{
				return Invoke(Invoke(target, name, BindingFlags.GetProperty, new object[0]), string.Empty, BindingFlags.GetProperty, args);
			}
			return Invoke(target, name, BindingFlags.GetProperty, args);
		}

		public static void SetProperty(object target, string name, object value)
		{
			Invoke(target, name, BindingFlags.SetProperty, new[] { value });
		}

		internal static object Invoke(object target, string name, BindingFlags flags, object[] args)
		{
			try
			{
				return target.GetType().InvokeMember(name, flags | BindingFlags.Public | BindingFlags.Instance, null, target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				throw e.InnerException;
			}
		}
	}
}
