// Stand-in for the sproto C# runtime's SprotoTypeDeserialize: reads one message of the sproto wire format,
// field by field (read_tag), and the value of the current field (read_integer, read_string, read_obj, ...).
using System;
using System.Collections.Generic;
using System.Text;

namespace Sproto
{
    public class SprotoTypeDeserialize
    {
        public delegate TK gen_key_func<TK, TV>(TV v);

        private byte[] data;
        private int begin;
        private int end;
        private int field_count;
        private int field_idx;
        private int data_pos;
        private int tag;
        private int value;      // slot value of the current field (0: it has a data part)
        private int cur_data;   // start of the current field's data part
        private int cur_len;    // its length

        public SprotoTypeDeserialize()
        {
        }

        public SprotoTypeDeserialize(byte[] data)
        {
            init(data);
        }

        public void init(byte[] data, int offset = 0)
        {
            init(data, offset, data == null ? 0 : data.Length - offset);
        }

        public void init(byte[] data, int offset, int length)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (offset < 0 || length < 0 || offset + length > data.Length)
                throw new Exception("sproto: bad offset " + offset);
            this.data = data;
            begin = offset;
            end = offset + length;
            if (length < 2) throw new Exception("sproto: message of " + length + " bytes has no header");
            field_count = data[begin] | (data[begin + 1] << 8);
            if (2 + 2 * field_count > length) throw new Exception("sproto: header of " + field_count + " fields is cut");
            field_idx = 0;
            data_pos = begin + 2 + 2 * field_count;
            tag = -1;
            value = 0;
            cur_data = 0;
            cur_len = 0;
        }

        public void clear()
        {
            data = null;
            begin = end = field_count = field_idx = data_pos = 0;
            tag = -1;
        }

        // bytes of the message read so far: the header and every data part passed by read_tag
        public int size()
        {
            return data_pos - begin;
        }

        private uint get_uint32(int pos)
        {
            if (pos + 4 > end) throw new Exception("sproto: data cut at " + pos);
            return (uint)(data[pos] | (data[pos + 1] << 8) | (data[pos + 2] << 16) | (data[pos + 3] << 24));
        }

        private long get_int64(int pos)
        {
            ulong u = 0;
            for (int i = 7; i >= 0; i--) u = (u << 8) | data[pos + i];
            return (long)u;
        }

        public int read_tag()
        {
            if (data == null) return -1;
            while (field_idx < field_count)
            {
                int p = begin + 2 + 2 * field_idx;
                int v = data[p] | (data[p + 1] << 8);
                field_idx++;
                if ((v & 1) != 0)
                {
                    tag += (v + 1) / 2;
                    continue;
                }
                tag++;
                value = v;
                if (v == 0)
                {
                    uint len = get_uint32(data_pos);
                    if (len > (uint)(end - data_pos - 4)) throw new Exception("sproto: data part of tag " + tag + " is cut");
                    cur_data = data_pos + 4;
                    cur_len = (int)len;
                    data_pos = cur_data + cur_len;
                }
                return tag;
            }
            return -1;
        }

        private void need_data(string what)
        {
            if (value != 0) throw new Exception("sproto: tag " + tag + " is inline, not " + what);
        }

        public long read_integer()
        {
            if (value != 0) return value / 2 - 1;
            if (cur_len == 4) return (int)get_uint32(cur_data);
            if (cur_len == 8) return get_int64(cur_data);
            throw new Exception("sproto: integer of " + cur_len + " bytes at tag " + tag);
        }

        public List<long> read_integer_list()
        {
            need_data("an integer list");
            List<long> list = new List<long>();
            if (cur_len == 0) return list;
            int sz = data[cur_data];
            if ((sz != 4 && sz != 8) || (cur_len - 1) % sz != 0)
                throw new Exception("sproto: bad integer list at tag " + tag);
            for (int p = cur_data + 1; p < cur_data + cur_len; p += sz)
            {
                if (sz == 4) list.Add((int)get_uint32(p));
                else list.Add(get_int64(p));
            }
            return list;
        }

        public string read_string()
        {
            need_data("a string");
            return Encoding.UTF8.GetString(data, cur_data, cur_len);
        }

        public List<string> read_string_list()
        {
            need_data("a string list");
            List<string> list = new List<string>();
            int p = cur_data;
            int stop = cur_data + cur_len;
            while (p < stop)
            {
                int len = (int)get_uint32(p);
                p += 4;
                if (len < 0 || p + len > stop) throw new Exception("sproto: bad string list at tag " + tag);
                list.Add(Encoding.UTF8.GetString(data, p, len));
                p += len;
            }
            return list;
        }

        private static T decode_obj<T>(byte[] data, int offset, int length) where T : SprotoTypeBase, new()
        {
            byte[] part = new byte[length];
            Buffer.BlockCopy(data, offset, part, 0, length);
            T obj = new T();
            obj.init(part, 0);
            return obj;
        }

        public T read_obj<T>() where T : SprotoTypeBase, new()
        {
            need_data("a struct");
            return decode_obj<T>(data, cur_data, cur_len);
        }

        public List<T> read_obj_list<T>() where T : SprotoTypeBase, new()
        {
            need_data("a struct list");
            List<T> list = new List<T>();
            int p = cur_data;
            int stop = cur_data + cur_len;
            while (p < stop)
            {
                int len = (int)get_uint32(p);
                p += 4;
                if (len < 0 || p + len > stop) throw new Exception("sproto: bad struct list at tag " + tag);
                list.Add(decode_obj<T>(data, p, len));
                p += len;
            }
            return list;
        }

        public Dictionary<TK, TV> read_map<TK, TV>(gen_key_func<TK, TV> func) where TV : SprotoTypeBase, new()
        {
            Dictionary<TK, TV> map = new Dictionary<TK, TV>();
            foreach (TV v in read_obj_list<TV>())
                map[func(v)] = v;
            return map;
        }

        // the generated code calls this for tags it does not know; read_tag already passed their data
        public void read_unknow_data()
        {
        }
    }
}
