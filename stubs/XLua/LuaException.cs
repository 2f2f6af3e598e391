// Stand-in for xLua's LuaException: a Lua error (syntax or run time) seen from C#.
using System;

namespace XLua
{
	public class LuaException : Exception
	{
		public LuaException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
