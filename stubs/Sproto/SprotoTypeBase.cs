// Stand-in for the sproto C# runtime's SprotoTypeBase: the base of every generated message class.
namespace Sproto
{
    public abstract class SprotoTypeBase
    {
        protected SprotoTypeFieldOP has_field;
        protected SprotoTypeSerialize serialize;
        protected SprotoTypeDeserialize deserialize;

        public SprotoTypeBase(int max_field_count)
        {
            has_field = new SprotoTypeFieldOP(max_field_count);
            serialize = new SprotoTypeSerialize(max_field_count);
            deserialize = new SprotoTypeDeserialize();
        }

        // the derived constructor calls decode() itself
        public SprotoTypeBase(int max_field_count, byte[] data)
        {
            has_field = new SprotoTypeFieldOP(max_field_count);
            serialize = new SprotoTypeSerialize(max_field_count);
            deserialize = new SprotoTypeDeserialize(data);
        }

        // decodes data from offset into this message; returns how many bytes the message took
        public int init(byte[] data, int offset = 0)
        {
            clear();
            deserialize.init(data, offset);
            decode();
            return deserialize.size();
        }

        public void clear()
        {
            has_field.clear_field();
            deserialize.clear();
        }

        public byte[] encode()
        {
            SprotoStream stream = new SprotoStream();
            int len = encode(stream);
            return stream.ToArray(0, len);
        }

        public abstract int encode(SprotoStream stream);

        protected abstract void decode();
    }
}
