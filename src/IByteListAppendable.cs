/*
 * Contract whose single method takes a ByteList and returns a ByteList.
 */
namespace GallaVia
{
    public interface IByteListAppendable
    {
        ByteList AppendBytes(ByteList bl);
    }
}
