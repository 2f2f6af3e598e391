// Stand-in for the sproto C# runtime's SprotoPack: sproto's 0-packing of a message and its unpacking.
// Each group of 8 bytes becomes a byte whose bits mark the non-zero bytes, then those bytes; a group of
// 8 non-zero bytes becomes 0xff, a count n and n+1 raw groups (the following groups that are mostly non-zero).
using System;

namespace Sproto
{
    public class SprotoPack
    {
        private static int count_nonzero(byte[] src, int pos)
        {
            int n = 0;
            for (int i = 0; i < 8; i++)
                if (pos + i < src.Length && src[pos + i] != 0) n++;
            return n;
        }

        private static byte at(byte[] src, int pos)
        {
            return pos < src.Length ? src[pos] : (byte)0;
        }

        public byte[] pack(byte[] data)
        {
            if (data == null) return null;
            SprotoStream s = new SprotoStream(data.Length + data.Length / 8 + 16);
            int groups = (data.Length + 7) / 8;
            int g = 0;
            while (g < groups)
            {
                int pos = g * 8;
                if (count_nonzero(data, pos) == 8)
                {
                    int run = 1;
                    while (g + run < groups && run < 256 && count_nonzero(data, (g + run) * 8) >= 6)
                        run++;
                    s.WriteByte(0xff);
                    s.WriteByte((byte)(run - 1));
                    for (int i = 0; i < run * 8; i++)
                        s.WriteByte(at(data, pos + i));
                    g += run;
                    continue;
                }
                int header = 0;
                for (int i = 0; i < 8; i++)
                    if (at(data, pos + i) != 0) header |= 1 << i;
                s.WriteByte((byte)header);
                for (int i = 0; i < 8; i++)
                    if (at(data, pos + i) != 0) s.WriteByte(data[pos + i]);
                g++;
            }
            return s.ToArray(0, s.Length);
        }

        public byte[] unpack(byte[] data)
        {
            return unpack(data, data == null ? 0 : data.Length);
        }

        public byte[] unpack(byte[] data, int len)
        {
            if (data == null) return null;
            SprotoStream s = new SprotoStream(len * 2 + 16);
            int p = 0;
            while (p < len)
            {
                int header = data[p++];
                if (header == 0xff)
                {
                    if (p >= len) throw new Exception("sproto: packed data cut after 0xff");
                    int n = (data[p++] + 1) * 8;
                    if (p + n > len) throw new Exception("sproto: packed data cut in a raw run");
                    s.Write(data, p, n);
                    p += n;
                    continue;
                }
                for (int i = 0; i < 8; i++)
                {
                    if ((header & (1 << i)) != 0)
                    {
                        if (p >= len) throw new Exception("sproto: packed data cut in a group");
                        s.WriteByte(data[p++]);
                    }
                    else
                    {
                        s.WriteByte(0);
                    }
                }
            }
            return s.ToArray(0, s.Length);
        }
    }
}
