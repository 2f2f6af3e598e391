// Stand-in for the sproto C# runtime's SprotoTypeSerialize: writes one message in the sproto wire format
// (uint16 field count, uint16 field slots, then the data parts, each a uint32 length and its bytes).
using System;
using System.Collections.Generic;
using System.Text;

namespace Sproto
{
    public class SprotoTypeSerialize
    {
        private class Field
        {
            public int tag;
            public int value;       // slot value when the field is inline, 0 when it has a data part
            public byte[] data;
        }

        private readonly int max_field_count;
        private readonly List<Field> fields = new List<Field>();
        private SprotoStream stream;

        public SprotoTypeSerialize(int max_field_count)
        {
            this.max_field_count = max_field_count;
        }

        public void open(SprotoStream stream)
        {
            this.stream = stream;
            fields.Clear();
        }

        private void add(int tag, int value, byte[] data)
        {
            Field f = new Field();
            f.tag = tag;
            f.value = value;
            f.data = data;
            // fields come in tag order from the generated code; keep the order if one comes late
            int i = fields.Count;
            while (i > 0 && fields[i - 1].tag > tag) i--;
            if (i > 0 && fields[i - 1].tag == tag)
                throw new Exception("sproto: tag " + tag + " written twice");
            fields.Insert(i, f);
        }

        private static bool fits_int32(long v)
        {
            return v >= int.MinValue && v <= int.MaxValue;
        }

        private static void put_uint32(byte[] buf, int pos, uint v)
        {
            buf[pos] = (byte)(v & 0xff);
            buf[pos + 1] = (byte)((v >> 8) & 0xff);
            buf[pos + 2] = (byte)((v >> 16) & 0xff);
            buf[pos + 3] = (byte)((v >> 24) & 0xff);
        }

        private static void put_int64(byte[] buf, int pos, long v)
        {
            ulong u = (ulong)v;
            for (int i = 0; i < 8; i++)
                buf[pos + i] = (byte)((u >> (8 * i)) & 0xff);
        }

        public void write_integer(long integer, int tag)
        {
            if (integer >= 0 && integer < 0x7fff)
            {
                add(tag, (int)((integer + 1) * 2), null);
            }
            else if (fits_int32(integer))
            {
                byte[] d = new byte[4];
                put_uint32(d, 0, (uint)(int)integer);
                add(tag, 0, d);
            }
            else
            {
                byte[] d = new byte[8];
                put_int64(d, 0, integer);
                add(tag, 0, d);
            }
        }

        public void write_integer(List<long> integer_list, int tag)
        {
            if (integer_list == null) return;
            if (integer_list.Count == 0)
            {
                add(tag, 0, new byte[0]);
                return;
            }
            int sz = 4;
            foreach (long v in integer_list)
            {
                if (!fits_int32(v)) { sz = 8; break; }
            }
            byte[] d = new byte[1 + sz * integer_list.Count];
            d[0] = (byte)sz;
            for (int i = 0; i < integer_list.Count; i++)
            {
                if (sz == 4) put_uint32(d, 1 + 4 * i, (uint)(int)integer_list[i]);
                else put_int64(d, 1 + 8 * i, integer_list[i]);
            }
            add(tag, 0, d);
        }

        public void write_string(string str, int tag)
        {
            if (str == null) str = "";
            add(tag, 0, Encoding.UTF8.GetBytes(str));
        }

        public void write_string(List<string> str_list, int tag)
        {
            if (str_list == null) return;
            SprotoStream s = new SprotoStream();
            foreach (string str in str_list)
            {
                byte[] b = Encoding.UTF8.GetBytes(str == null ? "" : str);
                s.WriteUInt32((uint)b.Length);
                s.Write(b, 0, b.Length);
            }
            add(tag, 0, s.ToArray(0, s.Length));
        }

        private static byte[] encode_obj(SprotoTypeBase obj)
        {
            SprotoStream s = new SprotoStream();
            int len = obj.encode(s);
            return s.ToArray(0, len);
        }

        public void write_obj(SprotoTypeBase obj, int tag)
        {
            if (obj == null) return;
            add(tag, 0, encode_obj(obj));
        }

        private static byte[] encode_obj_list<T>(IEnumerable<T> list) where T : SprotoTypeBase
        {
            SprotoStream s = new SprotoStream();
            foreach (T obj in list)
            {
                if (obj == null) throw new Exception("sproto: null element in a list of " + typeof(T).Name);
                int start = s.Position;
                s.WriteUInt32(0);
                int len = obj.encode(s);
                byte[] buf = s.Buffer;
                put_uint32(buf, start, (uint)len);
            }
            return s.ToArray(0, s.Length);
        }

        public void write_obj<T>(List<T> obj_list, int tag) where T : SprotoTypeBase
        {
            if (obj_list == null) return;
            add(tag, 0, encode_obj_list(obj_list));
        }

        // a map goes on the wire as the list of its values; the reader rebuilds the keys from a field
        public void write_obj<TK, TV>(Dictionary<TK, TV> map, int tag) where TV : SprotoTypeBase
        {
            if (map == null) return;
            add(tag, 0, encode_obj_list(map.Values));
        }

        public int close()
        {
            int begin = stream.Position;
            List<int> slots = new List<int>();
            int last = -1;
            foreach (Field f in fields)
            {
                int gap = f.tag - last - 1;
                if (gap < 0) throw new Exception("sproto: bad tag " + f.tag);
                while (gap > 0)
                {
                    int n = Math.Min(gap, 0x7fff);
                    slots.Add(2 * n - 1);
                    gap -= n;
                }
                slots.Add(f.value);
                last = f.tag;
            }
            if (slots.Count > 0xffff) throw new Exception("sproto: too many fields");
            stream.WriteUInt16(slots.Count);
            foreach (int v in slots) stream.WriteUInt16(v);
            foreach (Field f in fields)
            {
                if (f.data == null) continue;
                stream.WriteUInt32((uint)f.data.Length);
                stream.Write(f.data, 0, f.data.Length);
            }
            fields.Clear();
            return stream.Position - begin;
        }
    }
}
