// Stand-in for xLua's GenFlag: how bindings of a [LuaCallCSharp] type are generated.
namespace XLua
{
	public enum GenFlag
	{
		No = 0
	}
}
