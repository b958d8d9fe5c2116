/*
 * Checks that files named without a folder are created in the process working folder. The fact
 * points the working folder at this test's temporary folder and restores it in a finally block, so
 * later tests see the old one.
 */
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
    public class WorkingFolderTests : TemporaryFolderTests
    {
        [Fact]
        public void FileNamesAloneAreMadeInTheWorkingFolder()
        {
            var previous = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = folder;
                FileManager.Create("local.txt").Dispose();
                var workbook = new Workbook();
                workbook.CreateSheet("S");
                // The workbook is saved under a bare name with no extension, then loaded back from
                // its full path in the temporary folder.
                workbook.Save("report").Dispose();

                Assert.True(File.Exists(PathOf("local.txt")));
                Assert.Equal("S", Workbook.Load(PathOf("report")).GetSheetAt(0).Name);
            }
            finally { Environment.CurrentDirectory = previous; }
        }
    }
}
