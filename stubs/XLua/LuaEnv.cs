// Stand-in for xLua's LuaEnv: a Lua state that really runs Lua, handed on to MoonSharp.
using System;
using System.Reflection;
using MoonSharp.Interpreter;

namespace XLua
{
	public class LuaEnv : IDisposable
	{
		internal Script script;
		private LuaTable global;

		static LuaEnv()
		{
			// MoonSharp takes any UnityEngine.* type (the engine stand-in's) for the real Unity and then looks for
			// Unity's script assets; here it runs on plain .NET, so its platform is detected first and Unity cleared
			Type detector = typeof(Script).Assembly.GetType("MoonSharp.Interpreter.Platforms.PlatformAutoDetector");
			MethodInfo detect = detector == null ? null : detector.GetMethod("AutoDetectPlatformFlags", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo unity = detector == null ? null : detector.GetProperty("IsRunningOnUnity", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo unityNative = detector == null ? null : detector.GetProperty("IsUnityNative", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (detect != null && unity != null && unityNative != null && unity.GetSetMethod(true) != null && unityNative.GetSetMethod(true) != null)
			{
				detect.Invoke(null, null);
				unity.GetSetMethod(true).Invoke(null, new object[] { false });
				unityNative.GetSetMethod(true).Invoke(null, new object[] { false });
			}
			// xLua reaches any C# type by reflection; MoonSharp does the same once types register themselves
			UserData.RegistrationPolicy = MoonSharp.Interpreter.Interop.InteropRegistrationPolicy.Automatic;
		}

		public LuaEnv()
		{
			script = new Script(CoreModules.Preset_Complete);
			// xLua's print goes to the Unity console, which prints to standard output here
			script.Options.DebugPrint = s => Console.WriteLine(s);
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

		/// <summary>
		/// This stub frees nothing and checks nothing. xLua's Dispose throws while C# delegates
		/// made from Lua functions are still alive.
		/// </summary>
		public void Dispose()
		{
			script = null;
			global = null;
		}
	}
}
