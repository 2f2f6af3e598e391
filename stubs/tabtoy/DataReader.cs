// Stand-in for the tabtoy runtime's DataReader (tabtoy.DataReader), reading the text form of the config tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace tabtoy
{
	// The text form: one field a line, "<tag> <FieldName> <value>", the tag in decimal or 0x-hex.
	// A struct value is "{" and its fields follow on the next lines up to a line "}".
	// A list field repeats its line once per element. Strings are written in double quotes
	// (\" \\ \n \t escapes); enums by name (or number); bools true/false; Fix64 as a decimal number.
	// Empty lines and lines starting with '#' or "//" are skipped.
	public class DataReader
	{
		public const string Header = "TABTOY-TEXT 1";

		private readonly string[] m_lines;
		private int m_line;
		private int m_depth;
		private string m_value;
		private string m_name;
		private int m_valueLine;

		/// <summary>
		/// All of the text is read into lines here and every value is parsed from text, whereas
		/// tabtoy's own DataReader reads the binary table file.
		/// </summary>
		public DataReader(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8))
			{
				m_lines = reader.ReadToEnd().Replace("\r\n", "\n").Split('\n');
			}
		}


		// Checks the first meaningful line against the header; false if it is not a table text file.
		public bool ReadHeader()
		{
			string line = NextLine();
			if (line == null || line != Header)
			{
				return false;
			}
			m_line++;
			return true;
		}

		// Returns the tag of the next field of the current struct, or -1 at the struct's end ("}" or the end of the text).
		public int ReadTag()
		{
			if (m_value != null)
			{
				throw Error(m_valueLine, "field " + m_name + " was not read: its tag is not one of the struct being read");
			}
			string line = NextLine();
			if (line == null)
			{
				if (m_depth > 0)
				{
					throw Error(m_lines.Length, "missing '}' at the end of the text");
				}
				return -1;
			}
			if (line == "}")
			{
				if (m_depth == 0)
				{
					throw Error(m_line + 1, "'}' without a struct");
				}
				m_line++;
				return -1;
			}
			int tagEnd = line.IndexOfAny(new char[] { ' ', '\t' });
			if (tagEnd < 0)
			{
				throw Error(m_line + 1, "a field line needs a tag, a name and a value");
			}
			string tagText = line.Substring(0, tagEnd);
			string rest = line.Substring(tagEnd).TrimStart();
			int nameEnd = rest.IndexOfAny(new char[] { ' ', '\t' });
			if (nameEnd < 0)
			{
				throw Error(m_line + 1, "a field line needs a tag, a name and a value");
			}
			int tag;
			bool ok;
			if (tagText.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				ok = int.TryParse(tagText.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tag);
			}
			else
			{
				ok = int.TryParse(tagText, NumberStyles.Integer, CultureInfo.InvariantCulture, out tag);
			}
			if (!ok || tag < 0)
			{
				throw Error(m_line + 1, "bad tag '" + tagText + "'");
			}
			m_name = rest.Substring(0, nameEnd);
			m_value = rest.Substring(nameEnd).Trim();
			m_valueLine = m_line + 1;
			m_line++;
			return tag;
		}

		public int ReadInt32()
		{
			string v = TakeValue();
			int result;
			if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				throw Error(m_valueLine, "'" + v + "' is not an int32");
			}
			return result;
		}

		public float ReadFloat()
		{
			string v = TakeValue();
			float result;
			if (!float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				throw Error(m_valueLine, "'" + v + "' is not a float");
			}
			return result;
		}

		public bool ReadBool()
		{
			string v = TakeValue();
			if (v == "true" || v == "1")
			{
				return true;
			}
			if (v == "false" || v == "0")
			{
				return false;
			}
			throw Error(m_valueLine, "'" + v + "' is not a bool");
		}

		public string ReadString()
		{
			string v = TakeValue();
			if (v.Length < 2 || v[0] != '"' || v[v.Length - 1] != '"')
			{
				throw Error(m_valueLine, "a string is written in double quotes: " + v);
			}
			var sb = new StringBuilder();
			for (int i = 1; i < v.Length - 1; i++)
			{
				char c = v[i];
				if (c == '\\' && i + 1 < v.Length - 1)
				{
					i++;
					char e = v[i];
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 't': sb.Append('\t'); break;
						default: sb.Append(e); break;
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public T ReadEnum<T>() where T : struct
		{
			string v = TakeValue();
			T result;
			long number;
			if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return (T)Enum.ToObject(typeof(T), number);
			}
			if (!Enum.TryParse<T>(v, false, out result))
			{
				throw Error(m_valueLine, "'" + v + "' is not a value of " + typeof(T).Name);
			}
			return result;
		}

		// Fixed point with 12 fractional bits: the decimal text times 4096, rounded to the nearest raw value.
		public FixMath.NET.Fix64 ReadFix64()
		{
			string v = TakeValue();
			decimal d;
			if (!decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				throw Error(m_valueLine, "'" + v + "' is not a number");
			}
			long raw = (long)Math.Round(d * 4096m, MidpointRounding.AwayFromZero);
			return FixMath.NET.Fix64.FromRaw(raw);
		}

		public T ReadStruct<T>(DeserializeHandler<T> handler) where T : class, new()
		{
			string v = TakeValue();
			if (v != "{")
			{
				throw Error(m_valueLine, "a struct value is '{' followed by its fields");
			}
			T ins = new T();
			m_depth++;
			handler(ins, this);
			m_depth--;
			return ins;
		}

		private string TakeValue()
		{
			if (m_value == null)
			{
				throw new InvalidDataException("tabtoy: a value read without its tag (line " + (m_line + 1) + ")");
			}
			string v = m_value;
			m_value = null;
			return v;
		}

		// The next meaningful line (trimmed), without moving past it; null at the end.
		private string NextLine()
		{
			while (m_line < m_lines.Length)
			{
				string line = m_lines[m_line].Trim();
				if (line.Length == 0 || line[0] == '#' || line.StartsWith("//"))
				{
					m_line++;
					continue;
				}
				return line;
			}
			return null;
		}

		private static InvalidDataException Error(int line, string message)
		{
			return new InvalidDataException("tabtoy: line " + line + ": " + message);
		}
	}
}
