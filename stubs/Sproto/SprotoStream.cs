// Stand-in for the sproto C# runtime's SprotoStream: a growable byte buffer that encoders write into.
using System;

namespace Sproto
{
    public class SprotoStream
    {
        private byte[] buffer;
        private int pos;
        private int size;

        public SprotoStream() : this(128)
        {
        }

        public SprotoStream(int capacity)
        {
            buffer = new byte[Math.Max(capacity, 16)];
        }

        public byte[] Buffer
        {
            get { return buffer; }
        }

        public int Position
        {
            get { return pos; }
        }

        public int Length
        {
            get { return size; }
        }

        public void Seek(int offset)
        {
            Expand(offset);
            pos = offset;
            if (pos > size) size = pos;
        }

        private void Expand(int need)
        {
            if (need <= buffer.Length) return;
            int cap = buffer.Length;
            while (cap < need) cap *= 2;
            Array.Resize(ref buffer, cap);
        }

        public void WriteByte(byte b)
        {
            Expand(pos + 1);
            buffer[pos++] = b;
            if (pos > size) size = pos;
        }

        public void Write(byte[] data, int offset, int count)
        {
            Expand(pos + count);
            System.Buffer.BlockCopy(data, offset, buffer, pos, count);
            pos += count;
            if (pos > size) size = pos;
        }

        public void WriteUInt16(int v)
        {
            WriteByte((byte)(v & 0xff));
            WriteByte((byte)((v >> 8) & 0xff));
        }

        public void WriteUInt32(uint v)
        {
            WriteByte((byte)(v & 0xff));
            WriteByte((byte)((v >> 8) & 0xff));
            WriteByte((byte)((v >> 16) & 0xff));
            WriteByte((byte)((v >> 24) & 0xff));
        }

        public byte[] ToArray(int offset, int count)
        {
            byte[] ret = new byte[count];
            System.Buffer.BlockCopy(buffer, offset, ret, 0, count);
            return ret;
        }
    }
}
