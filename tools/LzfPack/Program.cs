// LzfPack: compresses a file with CLZF2 (LZF), checking that it decompresses back to the same bytes.
// Usage: dotnet run --project tools/LzfPack -- <source> <compressed>
using System;
using System.IO;

namespace LzfPack
{
	public class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: LzfPack <source> <compressed>");
				return 2;
			}
			byte[] source = File.ReadAllBytes(args[0]);
			byte[] packed = CLZF2.Compress(source);
			byte[] back = CLZF2.Decompress(packed);
			if (back.Length != source.Length || !AreEqual(back, source))
			{
				Console.Error.WriteLine("LzfPack: round trip failed for " + args[0]);
				return 1;
			}
			File.WriteAllBytes(args[1], packed);
			Console.WriteLine(args[1] + ": " + source.Length + " -> " + packed.Length + " bytes");
			return 0;
		}

		private static bool AreEqual(byte[] a, byte[] b)
		{
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
