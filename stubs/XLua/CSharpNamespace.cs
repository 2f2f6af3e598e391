// Part of the xLua stand-in: the Lua global `CS`, through which Lua reaches C# types (CS.GMSystem.Instance:AddGold(1)).
using System;
using System.Reflection;
using MoonSharp.Interpreter;

namespace XLua
{
	internal static class CSharpNamespace
	{
		// a table for a namespace prefix; a missing key is looked up as a type, else as a deeper namespace
		public static Table Create(Script script, string prefix)
		{
			Table space = new Table(script);
			Table meta = new Table(script);
			meta["__index"] = DynValue.NewCallback((context, args) =>
			{
				DynValue key = args[1];
				if (key.Type != DataType.String)
				{
					return DynValue.Nil;
				}
				string name = prefix + key.String;
				Type type = FindType(name);
				DynValue value;
				if (type != null)
				{
					if (!UserData.IsTypeRegistered(type))
					{
						UserData.RegisterType(type);
					}
					value = UserData.CreateStatic(type);
				}
				else
				{
					value = DynValue.NewTable(Create(script, name + "."));
				}
				space.Set(key, value);
				return value;
			});
			space.MetaTable = meta;
			return space;
		}

		private static Type FindType(string fullName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName, false);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}
	}
}
