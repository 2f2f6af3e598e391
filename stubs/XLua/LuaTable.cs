// Stand-in for xLua's LuaTable: a Lua table held from C#, handed on to a MoonSharp Table.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
	public class LuaTable
	{
		internal readonly LuaEnv env;
		internal readonly Table table;

		internal LuaTable(LuaEnv env, Table table)
		{
			this.env = env;
			this.table = table;
		}

		// the value under key, converted to T as xLua does (numbers to int/long/float/double/string, nil to default)
		public T Get<T>(string key)
		{
			return (T)LuaConvert.ToType(env, table.Get(key), typeof(T));
		}

		public override string ToString()
		{
			return "table :" + table.GetHashCode();
		}
	}
}
