// Stand-in for the tabtoy runtime's DeserializeHandler<T> (tabtoy.DeserializeHandler): fills one struct from the reader.
namespace tabtoy
{
	public delegate void DeserializeHandler<T>(T ins, DataReader reader);
}
