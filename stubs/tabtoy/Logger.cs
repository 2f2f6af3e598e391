// Stand-in for the tabtoy runtime's Logger (tabtoy.Logger): the table getters report failed look-ups through it.
using System;
using System.Collections.Generic;

namespace tabtoy
{
	public class Logger
	{
		// Every line reported, kept in order (the console gets them too).
		public List<string> Lines = new List<string>();

		public void ErrorLine(string format, params object[] args)
		{
			string line = args == null || args.Length == 0 ? format : string.Format(format, args);
			Lines.Add(line);
			Console.Error.WriteLine("[tabtoy] " + line);
		}
	}
}
