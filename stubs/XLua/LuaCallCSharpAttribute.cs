// Stand-in for xLua's [LuaCallCSharp] attribute: marks a type for generated bindings (reflection does here).
using System;

namespace XLua
{
	public class LuaCallCSharpAttribute : Attribute
	{
		public GenFlag Flag;

		public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
		{
			Flag = flag;
		}
	}
}
