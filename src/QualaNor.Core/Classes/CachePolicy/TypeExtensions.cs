/*
 * Reflection helpers that tell whether a type is numeric, or a Nullable wrapping a numeric type.
 * Arrays are never numeric under either check.
 */
using Foundatio.Utility;
using System;

namespace QualaNor.Core.Classes.CachePolicy
{
	internal static class TypeExtensions
	{
		public static bool IsNumeric(this Type type)
		{
			if (type.IsArray)
			{
				return false;
			}

			if (type == TypeHelper.ByteType ||
				type == TypeHelper.DecimalType ||
				type == TypeHelper.DoubleType ||
				type == TypeHelper.Int16Type ||
				type == TypeHelper.Int32Type ||
				type == TypeHelper.Int64Type ||
				type == TypeHelper.SByteType ||
				type == TypeHelper.SingleType ||
				type == TypeHelper.UInt16Type ||
				type == TypeHelper.UInt32Type ||
				type == TypeHelper.UInt64Type)
			{
				return true;
			}

			// The type-code check also accepts enum types, because their code is that of the
			// underlying integer, so an int-backed enum yields TypeCode.Int32.
			var typeCode = Type.GetTypeCode(type);

			switch (typeCode)
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Single:
					return true;
			}

			return false;
		}

		public static bool IsNullableNumeric(this Type type)
		{
			if (type.IsArray)
			{
				return false;
			}

			// GetUnderlyingType returns null for any type that is not Nullable, so int gives false
			// here while int? gives true.
			var nullableType = Nullable.GetUnderlyingType(type);

			if (nullableType != null && nullableType.IsNumeric())
			{
				return true;
			}

			return false;
		}
	}
}
