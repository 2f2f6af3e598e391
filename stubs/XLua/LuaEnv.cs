// Stand-in for xLua's LuaEnv: a Lua state that really runs Lua, handed on to MoonSharp.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
	public class LuaEnv : IDisposable
	{
		internal Script script;
		private LuaTable global;

		static LuaEnv()
		{
			// xLua reaches any C# type by reflection; MoonSharp does the same once types register themselves
			UserData.RegistrationPolicy = MoonSharp.Interpreter.Interop.InteropRegistrationPolicy.Automatic;
		}

		public LuaEnv()
		{
			script = new Script(CoreModules.Preset_Complete);
			global = new LuaTable(this, script.Globals);
			script.Globals["CS"] = CSharpNamespace.Create(script, string.Empty);
		}

		public LuaTable Global
		{
			get { return global; }
		}

		// runs a chunk and gives back every value it returns (none: an empty array); errors throw LuaException
		public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
		{
			if (script == null)
			{
				throw new InvalidOperationException("LuaEnv disposed");
			}
			DynValue result;
			try
			{
				result = script.DoString(chunk, env == null ? null : env.table, chunkName);
			}
			catch (InterpreterException e)
			{
				throw new LuaException(e.DecoratedMessage ?? e.Message, e);
			}
			return LuaConvert.ToObjects(this, result);
		}

		// xLua frees the Lua references C# let go of here; MoonSharp objects are collected by .NET itself
		public void Tick()
		{
		}

		public void Dispose()
		{
			script = null;
			global = null;
		}
	}
}
