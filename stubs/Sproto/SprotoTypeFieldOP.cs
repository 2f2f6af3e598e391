// Stand-in for the sproto C# runtime's SprotoTypeFieldOP: which fields of a message have been set.
namespace Sproto
{
    public class SprotoTypeFieldOP
    {
        private bool[] fields;

        public SprotoTypeFieldOP(int max_field_count)
        {
            fields = new bool[max_field_count];
        }

        public bool has_field(int bit_idx)
        {
            return bit_idx >= 0 && bit_idx < fields.Length && fields[bit_idx];
        }

        public void set_field(int bit_idx, bool is_has)
        {
            fields[bit_idx] = is_has;
        }

        public void clear_field()
        {
            for (int i = 0; i < fields.Length; i++) fields[i] = false;
        }
    }
}
