// Stand-in for xLua's LuaFunction: a Lua function called from C#, handed on to a MoonSharp Closure.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
	public class LuaFunction
	{
		internal readonly LuaEnv env;
		internal readonly Closure function;

		internal LuaFunction(LuaEnv env, Closure function)
		{
			this.env = env;
			this.function = function;
		}

		// calls the function and gives back every value it returns; errors throw LuaException
		public object[] Call(params object[] args)
		{
			if (args == null)
			{
				args = new object[0];
			}
			DynValue[] luaArgs = new DynValue[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				luaArgs[i] = LuaConvert.ToLua(function.OwnerScript, args[i]);
			}
			DynValue result;
			try
			{
				result = function.Call(luaArgs);
			}
			catch (InterpreterException e)
			{
				throw new LuaException(e.DecoratedMessage ?? e.Message, e);
			}
			return LuaConvert.ToObjects(env, result);
		}
	}
}
