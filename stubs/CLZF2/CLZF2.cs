// Stand-in for the CLZF2 plug-in (LZF compression of byte arrays), written from the LZF format.
using System;

public class CLZF2
{
	// LZF format: a control byte c < 32 starts a run of c + 1 literal bytes;
	// otherwise c is a back-reference: length - 2 in the top 3 bits (7 = one more byte adds to it),
	// and a 13-bit distance - 1 made of the low 5 bits of c and the next byte.
	private const int HashLog = 14;
	private const int HashSize = 1 << HashLog;
	private const int MaxLiteral = 1 << 5;
	private const int MaxOffset = 1 << 13;
	private const int MaxReference = (1 << 8) + (1 << 3);

	public static byte[] Compress(byte[] inputBytes)
	{
		if (inputBytes == null)
		{
			throw new ArgumentNullException("inputBytes");
		}
		int length = inputBytes.Length;
		byte[] output = new byte[length + length / 16 + 64];
		int op = 0;
		int[] hashTable = new int[HashSize];
		for (int i = 0; i < HashSize; i++)
		{
			hashTable[i] = -1;
		}

		int literalStart = 0;
		int ip = 0;
		while (ip + 2 < length)
		{
			int hash = Hash(inputBytes, ip);
			int reference = hashTable[hash];
			hashTable[hash] = ip;
			if (reference >= 0 && ip - reference <= MaxOffset
				&& inputBytes[reference] == inputBytes[ip]
				&& inputBytes[reference + 1] == inputBytes[ip + 1]
				&& inputBytes[reference + 2] == inputBytes[ip + 2])
			{
				int maxLength = Math.Min(MaxReference, length - ip);
				int matchLength = 3;
				while (matchLength < maxLength && inputBytes[reference + matchLength] == inputBytes[ip + matchLength])
				{
					matchLength++;
				}

				output = WriteLiterals(inputBytes, literalStart, ip - literalStart, output, ref op);
				output = Ensure(output, op + 3);
				int offset = ip - reference - 1;
				int lengthCode = matchLength - 2;
				if (lengthCode < 7)
				{
					output[op++] = (byte)((offset >> 8) + (lengthCode << 5));
				}
				else
				{
					output[op++] = (byte)((offset >> 8) + (7 << 5));
					output[op++] = (byte)(lengthCode - 7);
				}
				output[op++] = (byte)(offset & 0xff);

				int end = ip + matchLength;
				for (int p = ip + 1; p < end && p + 2 < length; p++)
				{
					hashTable[Hash(inputBytes, p)] = p;
				}
				ip = end;
				literalStart = ip;
			}
			else
			{
				ip++;
			}
		}
		output = WriteLiterals(inputBytes, literalStart, length - literalStart, output, ref op);

		byte[] result = new byte[op];
		Buffer.BlockCopy(output, 0, result, 0, op);
		return result;
	}

	public static byte[] Decompress(byte[] inputBytes)
	{
		if (inputBytes == null)
		{
			throw new ArgumentNullException("inputBytes");
		}
		int length = inputBytes.Length;
		byte[] output = new byte[Math.Max(length * 4, 64)];
		int op = 0;
		int ip = 0;
		while (ip < length)
		{
			int control = inputBytes[ip++];
			if (control < MaxLiteral)
			{
				int count = control + 1;
				if (ip + count > length)
				{
					throw new FormatException("LZF data ends inside a literal run");
				}
				output = Ensure(output, op + count);
				Buffer.BlockCopy(inputBytes, ip, output, op, count);
				ip += count;
				op += count;
			}
			else
			{
				int count = control >> 5;
				if (count == 7)
				{
					if (ip >= length)
					{
						throw new FormatException("LZF data ends inside a back-reference");
					}
					count += inputBytes[ip++];
				}
				count += 2;
				if (ip >= length)
				{
					throw new FormatException("LZF data ends inside a back-reference");
				}
				int reference = op - ((control & 0x1f) << 8) - inputBytes[ip++] - 1;
				if (reference < 0)
				{
					throw new FormatException("LZF back-reference before the start of the data");
				}
				output = Ensure(output, op + count);
				// byte by byte: a reference may overlap the bytes it is producing
				for (int i = 0; i < count; i++)
				{
					output[op++] = output[reference++];
				}
			}
		}

		byte[] result = new byte[op];
		Buffer.BlockCopy(output, 0, result, 0, op);
		return result;
	}

	/// <summary>
	/// This stub hashes the next three bytes by multiplication, while the CLZF2 plug-in uses its
	/// own shift-and-xor formula. The two can therefore pick different matches and give different
	/// compressed bytes for the same input. Either output still follows the LZF format that
	/// Decompress reads.
	/// </summary>
	private static int Hash(byte[] data, int p)
	{
		int v = (data[p] << 16) | (data[p + 1] << 8) | data[p + 2];
		return (int)(((uint)v * 2654435761u) >> (32 - HashLog));
	}

	private static byte[] WriteLiterals(byte[] input, int start, int count, byte[] output, ref int op)
	{
		while (count > 0)
		{
			int run = Math.Min(count, MaxLiteral);
			output = Ensure(output, op + run + 1);
			output[op++] = (byte)(run - 1);
			Buffer.BlockCopy(input, start, output, op, run);
			op += run;
			start += run;
			count -= run;
		}
		return output;
	}

	private static byte[] Ensure(byte[] buffer, int size)
	{
		if (size <= buffer.Length)
		{
			return buffer;
		}
		byte[] bigger = new byte[Math.Max(size, buffer.Length * 2)];
		Buffer.BlockCopy(buffer, 0, bigger, 0, buffer.Length);
		return bigger;
	}
}
