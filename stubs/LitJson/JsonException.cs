// Stand-in for LitJson's JsonException: thrown when JSON text cannot be read.
using System;

namespace LitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
