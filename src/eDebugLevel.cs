/*
 * Debug levels ordered by increasing integer value, from None at zero to RawData at seven.
 */
namespace GallaVia
{
    public enum eDebugLevel
    {
        None,
        Exceptions,
        Errors,
        Warnings,
        Messages,
        QuickDebug,
        DeepDebug,
        RawData
    }
}
