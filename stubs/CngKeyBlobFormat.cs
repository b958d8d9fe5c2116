// Stand-in for Windows CNG's CngKeyBlobFormat, which Mono lacks; compiled in only when not building on Windows.
// Only the one format that Net/NetSecurity.cs names.
namespace System.Security.Cryptography
{
    public sealed class CngKeyBlobFormat
    {
        /// <summary>
        /// Unlike the CNG class, this instance carries no Format name.
        /// </summary>
        public static CngKeyBlobFormat EccPublicBlob { get; } = new CngKeyBlobFormat();

        private CngKeyBlobFormat() { }
    }
}
