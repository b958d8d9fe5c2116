using System;
using System.IO;

namespace GallaVia.Tests
{
    /// <summary> Gives each test a folder of its own under the temporary path, deleted when the test ends. </summary>
    public abstract class TemporaryFolderTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps tests running in parallel out of each other's folders.
        /// </summary>
        protected readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gallavia-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// The delete is recursive, so files a test leaves behind do not block it.
        /// </summary>
        public virtual void Dispose() => Directory.Delete(folder, true);

        protected string PathOf(string name) => Path.Combine(folder, name);
    }
}
