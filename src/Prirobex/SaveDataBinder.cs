using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Prirobex
{
	/// <summary>
	/// Lets BinaryFormatter make only the types that save data holds: basic values, the types of the game's scripts,
	/// of the code that reads and of the expected type, and arrays and generic collections of these.
	/// Any other type named in the data fails the read.
	/// </summary>
	public sealed class SaveDataBinder : SerializationBinder
	{
		private readonly Type expected_;
		private readonly Assembly caller_;

		public SaveDataBinder(Type expected, Assembly caller)
		{
			expected_ = expected;
			caller_ = caller;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("The save data names a type it may not hold: " + typeName);
			}
			return type;
		}

		private bool IsAllowed(Type type)
		{
			if (type.HasElementType)
			{
				return IsAllowed(type.GetElementType());
			}

			if (type.IsGenericType)
			{
				return (IsOwn(type.Assembly) || type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>))
					&& type.GetGenericArguments().All(IsAllowed);
			}

			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
				|| type == typeof(TimeSpan) || type == typeof(Guid) || IsOwn(type.Assembly);
		}

		private bool IsOwn(Assembly assembly)
		{
			if (assembly == typeof(SaveDataBinder).Assembly)
			{
				return true;
			}
			return assembly != typeof(object).Assembly && (assembly == caller_ || IsNamedBy(expected_, assembly));
		}

		private static bool IsNamedBy(Type expected, Assembly assembly)
		{
			if (expected.HasElementType)
			{
				return IsNamedBy(expected.GetElementType(), assembly);
			}
			return expected.Assembly == assembly || (expected.IsGenericType && expected.GetGenericArguments().Any(argument => IsNamedBy(argument, assembly)));
		}
	}
}
