// Part of the xLua stand-in: how values cross between MoonSharp's Lua and C#, as xLua converts them.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
	internal static class LuaConvert
	{
		// every value of a chunk's or a call's return, in order
		public static object[] ToObjects(LuaEnv env, DynValue result)
		{
			if (result == null || result.Type == DataType.Void)
			{
				return new object[0];
			}
			if (result.Type == DataType.Tuple)
			{
				DynValue[] values = result.Tuple;
				object[] objects = new object[values.Length];
				for (int i = 0; i < values.Length; i++)
				{
					objects[i] = ToObject(env, values[i]);
				}
				return objects;
			}
			return new object[] { ToObject(env, result) };
		}

		// as xLua (Lua 5.3) hands values to object: whole numbers as long, others as double
		public static object ToObject(LuaEnv env, DynValue value)
		{
			switch (value.Type)
			{
				case DataType.Nil:
				case DataType.Void:
					return null;
				case DataType.Boolean:
					return value.Boolean;
				case DataType.Number:
					double number = value.Number;
					// MoonSharp keeps every number as a double, so a Lua float with a whole value,
					// such as 2.0, comes back as long here, whereas in Lua 5.3 it stays a float
					// and xLua hands it over as double.
					if (number == Math.Floor(number) && number >= long.MinValue && number <= long.MaxValue)
					{
						return (long)number;
					}
					return number;
				case DataType.String:
					return value.String;
				case DataType.Table:
					return new LuaTable(env, value.Table);
				case DataType.Function:
					return new LuaFunction(env, value.Function);
				case DataType.UserData:
					return value.UserData.Object;
				case DataType.Tuple:
					return value.Tuple.Length == 0 ? null : ToObject(env, value.Tuple[0]);
				default:
					return value.ToObject();
			}
		}

		public static object ToType(LuaEnv env, DynValue value, Type type)
		{
			if (value.Type == DataType.Tuple)
			{
				value = value.Tuple.Length == 0 ? DynValue.Nil : value.Tuple[0];
			}
			if (value.IsNil())
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(object))
			{
				return ToObject(env, value);
			}
			if (type == typeof(LuaTable))
			{
				if (value.Type == DataType.Table)
				{
					return new LuaTable(env, value.Table);
				}
			}
			else if (type == typeof(LuaFunction))
			{
				if (value.Type == DataType.Function)
				{
					return new LuaFunction(env, value.Function);
				}
			}
			else if (type == typeof(string))
			{
				if (value.Type == DataType.String || value.Type == DataType.Number)
				{
					return value.CastToString();
				}
			}
			else if (type == typeof(bool))
			{
				return value.CastToBool();
			}
			else if (type.IsEnum || IsNumber(type))
			{
				double? number = value.CastToNumber();
				if (number.HasValue)
				{
					if (type.IsEnum)
					{
						return Enum.ToObject(type, (long)number.Value);
					}
					if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
					{
						return Convert.ChangeType(number.Value, type);
					}
					return Convert.ChangeType((long)number.Value, type);
				}
			}
			else if (value.Type == DataType.UserData && type.IsInstanceOfType(value.UserData.Object))
			{
				return value.UserData.Object;
			}
			throw new InvalidCastException("can not assign a Lua " + value.Type.ToLuaTypeString() + " to " + type.Name);
		}

		public static DynValue ToLua(Script script, object obj)
		{
			if (obj == null)
			{
				return DynValue.Nil;
			}
			LuaTable table = obj as LuaTable;
			if (table != null)
			{
				return DynValue.NewTable(table.table);
			}
			LuaFunction function = obj as LuaFunction;
			if (function != null)
			{
				return DynValue.NewClosure(function.function);
			}
			return DynValue.FromObject(script, obj);
		}

		private static bool IsNumber(Type type)
		{
			return type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double)
				|| type == typeof(short) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(ushort)
				|| type == typeof(uint) || type == typeof(ulong) || type == typeof(decimal);
		}
	}
}
