// Stand-in for the Welririx framework: value conversions, null defaults and the applet context.
using System;

namespace Welririx.Core
{
	/// <summary>
	/// Converts column and state values, null giving the type's default.
	/// </summary>
	public static class Converter
	{
		public static int CastToInt(object value)
		{
			string text = CastToString(value);
			return text.Length == 0 ? NullDefault.IntDefault : Convert.ToInt32(value);
		}

		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? NullDefault.StringDefault : value.ToString();
		}

		/// <summary>
		/// Converts a stored or typed value to the type of a property, no value giving the type's default.
		/// </summary>
		internal static object ToType(object value, Type type)
		{
			if (CastToString(value).Length == 0)
			{
				return type == typeof(string) ? NullDefault.StringDefault : Activator.CreateInstance(type);
			}
			return Convert.ChangeType(value, type);
		}
	}

	/// <summary>
	/// The values that stand for "no value".
	/// </summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
		public const int IntDefault = 0;
		public const bool BoolDefault = false;
	}

	/// <summary>
	/// The context of one applet instance.
	/// </summary>
	public class Context
	{
		public string InstanceId { get; } = Guid.NewGuid().ToString("N");
	}
}
