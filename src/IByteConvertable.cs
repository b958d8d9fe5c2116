/*
 * Contract exposing a byte size and returning a byte array.
 */
namespace GallaVia
{
    public interface IByteConvertable
    {
        int BytesSize { get; }
       
        byte[] GetBytes();
    }
}
