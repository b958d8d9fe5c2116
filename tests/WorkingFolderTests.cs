using System;
using System.IO;
using GallaVia.Excel;
using GallaVia.Files;
using Xunit;

namespace GallaVia.Tests
{
    /// <summary> The working folder belongs to the whole process, so these tests run apart from the others. </summary>
    [CollectionDefinition(nameof(WorkingFolderTests), DisableParallelization = true)]
    [Collection(nameof(WorkingFolderTests))]
    public class WorkingFolderTests
    {
        [Fact]
        public void FileNamesAloneAreMadeInTheWorkingFolder()
        {
            var previous = Environment.CurrentDirectory;
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gallavia-cwd-" + Guid.NewGuid())).FullName;
            try
            {
                Environment.CurrentDirectory = folder;
                FileManager.Create("local.txt").Dispose();
                var workbook = new Workbook();
                workbook.CreateSheet("S");
                workbook.Save("report").Dispose();

                Assert.True(File.Exists(Path.Combine(folder, "local.txt")));
                Assert.Equal("S", Workbook.Load(Path.Combine(folder, "report")).GetSheetAt(0).Name);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
                Directory.Delete(folder, true);
            }
        }
    }
}
