/*
 * Enumerates IP address types, with Any as the zero default value.
 */
namespace GallaVia.Net
{
    public enum IPType : int
    {
        Any,
        IPV4 = 2,
        IPV6 = 23
    }
}
