/*
 * Exercises FileManager against real files in a temporary folder. Reads are checked line by line,
 * byte by byte and as text at each buffer size, and writes are shown to stay in memory until
 * Flush, AutoFlush or a timer puts them on disk. Further tests cover flush verification that
 * reports a bad save, file attributes, and the static read, copy, move, clear and delete helpers.
 * CreateFile writes and flushes before any reads start, and Contents reads with File.ReadAllBytes,
 * so checks of the file on disk do not go through FileManager.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using GallaVia.Files;
using Xunit;

namespace GallaVia.Tests
{
    public class FileManagerTests : TemporaryFolderTests
    {
        /// <summary>
        /// Flush must return true here, so every test built on this helper starts from a file whose
        /// text is already on disk.
        /// </summary>
        private string CreateFile(string name, string text)
        {
            var file = FileManager.Create(PathOf(name));
            file.Write(text);
            Assert.True(file.Flush());
            return file.Filepath;
        }

        private static string Contents(string path)
        {
            // ASCII decoding suffices because every test writes only ASCII text.
            try { return Encoding.ASCII.GetString(File.ReadAllBytes(path)); }
            catch (IOException) { return null; } // a timer's flush is writing it
        }

        /// <summary>
        /// Each theory runs once per capacity, and 0 stands for the default buffer.
        /// </summary>
        public static TheoryData<int> BufferCapacities => new TheoryData<int> { 0, 4, 16 };

        /// <summary>
        /// For 0 the one-argument constructor is used, and the first theory then checks that its
        /// ReadBufferCapacity reads as 0.
        /// </summary>
        private static FileManager Open(string path, int bufferCapacity) =>
            bufferCapacity == 0 ? new FileManager(path) : new FileManager(path, bufferCapacity);

        [Theory]
        [MemberData(nameof(BufferCapacities))]
        public void ReadsLinesOneAfterAnother(int bufferCapacity)
        {
            // The first line ends in CR LF and the second in LF alone; ReadLine strips both
            // endings.
            var file = Open(CreateFile("lines.txt", "Hello\r\nWorld\n"), bufferCapacity);
            Assert.Equal(bufferCapacity, file.ReadBufferCapacity);

            Assert.Equal("Hello", file.ReadLine());
            Assert.False(file.EndOfFileReached);
            Assert.Equal("World", file.ReadLine());
            // End of file is reported only once the last line has been read.
            Assert.True(file.EndOfFileReached);

            // Changing the capacity and rewinding Position mid-use must still read from the start
            // of the file.
            file.ReadBufferCapacity = 32;
            file.Position = 0;
            Assert.Equal((32, "Hello"), (file.ReadBufferCapacity, file.ReadLine()));
        }

        [Theory]
        [MemberData(nameof(BufferCapacities))]
        public void ReadsBytesAndTextFromPosition(int bufferCapacity)
        {
            var file = Open(CreateFile("bytes.txt", "Hello World"), bufferCapacity);

            Assert.Equal("Hel", file.ReadText(3));
            Assert.Equal((byte)'l', file.ReadByte());
            // Read returns the bytes and also reports through count how many it read.
            Assert.Equal(new[] { (byte)'o', (byte)' ' }, file.Read(2, out int count));
            Assert.Equal(2, count);
            // 3 + 1 + 2 bytes have been consumed, so the position is 6.
            Assert.Equal(6, file.Position);

            file.Position = 1;
            var data = new byte[20];
            // Asking for 20 bytes from position 1 of an 11-byte file returns 10, the number
            // actually read.
            Assert.Equal(10, file.Read(data, 0, 20));
            Assert.Equal("ello World", Encoding.ASCII.GetString(data, 0, 10));
            Assert.True(file.EndOfFileReached);
            // At end of file ReadByte returns 0 rather than throwing.
            Assert.Equal(0, file.ReadByte());

            file.Position = 6;
            Assert.False(file.EndOfFileReached);
            // A count past the end returns only the five characters that remain.
            Assert.Equal("World", file.ReadText(10));
            Assert.True(file.EndOfFileReached);
        }

        [Fact]
        public void ReadBufferThresholdOutsideZeroToOneThrows()
        {
            // The third argument, the read buffer threshold, must lie between 0 and 1, so 1.5 is
            // rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => new FileManager(PathOf("x"), 8, 1.5f));
        }

        [Fact]
        public void WritesReachTheFileOnlyWhenFlushed()
        {
            // Create makes the file, with its folder "out", at once, since the check below reads
            // it as empty rather than missing.
            var file = FileManager.Create(PathOf("out/write.txt"));
            file.WriteLine("one");
            file.Write((byte)'2');
            file.Write(new ByteList((byte)'3'));
            // The file exists but is empty because nothing written so far has reached disk.
            Assert.Equal("", Contents(file.Filepath));

            Assert.True(file.Flush());
            Assert.Equal("one" + Environment.NewLine + "23", Contents(file.Filepath));

            // With AutoFlush on, each write reaches the file without a call to Flush.
            file.AutoFlush = true;
            file.Write("4");
            Assert.Equal("one" + Environment.NewLine + "234", Contents(file.Filepath));
        }

        [Fact]
        public void FlushIntervalWritesOnATimer()
        {
            var file = FileManager.Create(PathOf("timer.txt"));
            file.FlushInterval = TimeSpan.FromMilliseconds(20);
            file.Write("tick");

            // Contents returns null while a timer flush holds the file, so polling simply retries
            // for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => Contents(file.Filepath) == "tick", 5000));

            // A zero interval stops the timer; the sleeps let any tick already under way finish,
            // so a file still holding only "tick" shows that "tock" was not flushed.
            file.FlushInterval = TimeSpan.Zero;
            Thread.Sleep(100);
            file.Write("tock");
            Thread.Sleep(100);
            Assert.Equal("tick", Contents(file.Filepath));

            file.FlushInterval = TimeSpan.FromMilliseconds(20);
            // Restarting the timer writes the held "tock" after "tick".
            Assert.True(SpinWait.SpinUntil(() => Contents(file.Filepath) == "ticktock", 5000));
        }

        [Fact]
        public void VerifiedFlushReportsAFailedSave()
        {
            byte[] failed = null;
            // The helper creates an empty file first, because CorruptingStream opens with
            // FileMode.Open and needs the file to exist.
            var file = new FailingFileManager(CreateFile("verify.txt", ""));
            file.OnSaveFailed += bytes => failed = bytes;
            file.VerifyWhenFlushing = true;
            file.Write("abc");

            // Each byte on disk is one higher than "abc", so verification fails: Flush returns
            // false and OnSaveFailed receives the bytes that were meant to be saved.
            Assert.False(file.Flush());
            Assert.Equal(Encoding.ASCII.GetBytes("abc"), failed);

            // A plain FileManager on the same file, with verification on, saves the same text and
            // reports success.
            var good = new FileManager(file.Filepath) { VerifyWhenFlushing = true };
            good.Write("abc");
            Assert.True(good.Flush());
        }

        /// <summary> Writes each byte off by one, so that verifying the flush fails </summary>
        private class FailingFileManager : FileManager
        {
            public FailingFileManager(string filepath) : base(filepath) { }

            /// <summary>
            /// Every flush writes through CorruptingStream in place of the usual write stream.
            /// </summary>
            public override FileStream GetWriteStream(FileMode fileMode, FileAccess fileAccess, FileShare fileShare) => new CorruptingStream(Filepath);

            private class CorruptingStream : FileStream
            {
                public CorruptingStream(string path) : base(path, FileMode.Open, FileAccess.ReadWrite) { }

                public override void Write(byte[] array, int offset, int count)
                {
                    // A copy is incremented so the caller's buffer stays unchanged.
                    var copy = (byte[])array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy[i]++;
                    base.Write(copy, offset, count);
                }
            }
        }

        [Fact]
        public void AttributesCanBeSetAndCleared()
        {
            var file = new FileManager(CreateFile("attributes.txt", "x"));

            file.IsReadOnly = true;
            Assert.True(file.IsReadOnly);
            // Setting IsReadOnly shows up through HasAttributes as the ReadOnly flag.
            Assert.True(file.HasAttributes(FileAttributes.ReadOnly));
            file.IsReadOnly = false;
            Assert.False(file.IsReadOnly);
        }

        [Fact]
        public void StaticHelpers()
        {
            // Each Try method returns false for a missing file and sets its out value to null, as
            // the combined null check below shows.
            Assert.False(FileManager.TryReadAllBytes(PathOf("missing"), out var bytes));
            Assert.False(FileManager.TryReadAllText(PathOf("missing"), out var text));
            Assert.False(FileManager.TryReadAllLines(PathOf("missing"), out var lines));
            Assert.Null(bytes ?? (object)text ?? lines);

            var path = CreateFile("a.txt", "first\nsecond");
            Assert.True(FileManager.TryReadAllLines(path, out lines));
            // Lines are split on a lone LF.
            Assert.Equal(new[] { "first", "second" }, lines);

            FileManager.Copy(path, PathOf("b.txt"));
            FileManager.Move(PathOf("b.txt"), PathOf("c.txt"));
            // Move leaves nothing at the source path.
            Assert.False(File.Exists(PathOf("b.txt")));
            Assert.Equal("first\nsecond", FileManager.ReadAllText(PathOf("c.txt")));

            FileManager.Clear(path);
            Assert.True(FileManager.TryReadAllBytes(path, out bytes));
            // Clear keeps the file but empties it, so reading it still succeeds with zero bytes.
            Assert.Empty(bytes);

            FileManager.Delete(path);
            // After Delete the read fails as it does for a file that never existed.
            Assert.False(FileManager.TryReadAllText(path, out text));
        }
    }
}
