/*
 * Reads and writes one file by path, opening a fresh FileStream for each operation instead of
 * keeping one open. Reads track a logical offset in pos. When a read buffer is configured, reads
 * are served from readBuffer, which holds the file's bytes starting at pos and is refilled once
 * its fill ratio drops below ReadBufferThreshold. Writes only append to writeBuffer, and Flush
 * appends those bytes to the end of the file after every write with AutoFlush, on a timer set
 * through FlushInterval, and on Dispose. Both buffers are locked because the timer calls Flush
 * from another thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Timers;
using System.IO;
using Timer = System.Threading.Timer;

namespace GallaVia.Files
{
    public class FileManager : IDisposable
    {
        #region Fields
        /// <summary>
        /// Thread-pool timer that calls Flush(object) every FlushInterval; null while periodic
        /// flushing is off.
        /// </summary>
        protected volatile Timer timer;
        /// <summary>
        /// Logical read offset into the file; read methods advance it directly instead of through
        /// Position, whose setter would discard the buffer.
        /// </summary>
        protected long pos;
        /// <summary>
        /// Null means unbuffered reads; when set, readBuffer[0] is the byte at pos.
        /// </summary>
        protected volatile List<byte> readBuffer;
        #endregion

        #region Properties
        public string Filepath { get; protected set; }

        public event Action<byte[]> OnSaveFailed;
        public bool VerifyWhenFlushing { get; set; } = false;

        public int ReadBufferCapacity
        {
            get { if (readBuffer == null) return 0; lock (readBuffer) { return readBuffer.Capacity; } }
            // Setting a capacity creates the buffer when none exists, which turns buffered reads
            // on; on an existing buffer, List.Capacity throws if set below the number of bytes it
            // holds.
            set { if (readBuffer == null) readBuffer = new List<byte>(value); else lock (readBuffer) { readBuffer.Capacity = value; } }
        }

        /// <summary>
        /// (0 - 1)
        /// </summary>
        public float ReadBufferThreshold { get; set; }

        /// <summary>
        /// Getting/Setting Position is relative to the file. File streams are always opened and closed when reading or writing.
        /// </summary>
        public long Position
        {
            get { return pos; }
            set
            {
                pos = value;
                // Moving the position invalidates the buffered bytes, so the end flag is cleared
                // and the buffer is emptied and refilled from the new offset.
                EndOfFileReached = false;

                if (readBuffer != null)
                {
                    lock (readBuffer)
                    {
                        readBuffer.Clear();
                        CheckReadBuffer();
                    }
                }
            }
        }

        public bool EndOfFileReached { get; protected set; } = false; // true if next read will be EOF


        public string NewLine => Environment.NewLine;
        protected TimeSpan flushInterval = TimeSpan.Zero;
        public virtual TimeSpan FlushInterval
        {
            get { return flushInterval; }
            set { SetTimer(value); }
        }
        public bool AutoFlush { get; set; } = false;

        /// <summary>
        /// ONLY USE if virtual property is overriden
        /// </summary>
        protected volatile List<byte> writeBuffer = new List<byte>();

        public bool IsReadOnly
        {
            get { return HasAttributes(FileAttributes.ReadOnly); }
            set { SetAttributes(FileAttributes.ReadOnly, value); }
        }
        public bool IsHidden
        {
            get { return HasAttributes(FileAttributes.Hidden); }
            set { SetAttributes(FileAttributes.Hidden, value); }
        }
        public bool IsSystem
        {
            get { return HasAttributes(FileAttributes.System); }
            set { SetAttributes(FileAttributes.System, value); }
        }

        public static string CurrentDirectory => Directory.GetCurrentDirectory();
        #endregion

        #region Constructors
        public FileManager(string filepath) => Filepath = filepath;


        /// <param name="filepath"></param>
        /// <param name="readBufferCapacity">Determines how much data should be read and updated at once.</param>
        /// <param name="readBufferThreshold">Determines when to update internal data</param>
        public FileManager(string filepath, int readBufferCapacity, float readBufferThreshold = 0.5f)
        {
            Filepath = filepath;

            // The buffer starts empty; the first read fills it.
            readBuffer = new List<byte>(readBufferCapacity);

            if (!Mathn.Within(readBufferThreshold, 0, 1)) throw new ArgumentOutOfRangeException("ReadBufferThreshold must be between 0 and 1");
            ReadBufferThreshold = readBufferThreshold;
        }
        #endregion

        #region Methods

        /// <summary>
        /// TimerCallback entry point; the state argument is ignored, and this flush asks for no
        /// extra verification.
        /// </summary>
        protected virtual void Flush(object state) => Flush(false);
        protected void StopTimer()
        {
            if (timer != null) timer.Dispose();
            timer = null;
        }
        protected void SetTimer(TimeSpan flushInterval)
        {
            // The field is updated before the comparison, so FlushInterval shows the new value
            // even when it turns the timer off. A positive interval starts the timer or
            // reschedules it with equal due time and period, and zero or negative stops it.
            if ((this.flushInterval = flushInterval) > TimeSpan.Zero)
            {
                if (timer == null) timer = new Timer(Flush, null, flushInterval, flushInterval);
                else timer.Change(flushInterval, flushInterval);
            }
            else StopTimer();
        }



        protected void CheckReadBuffer()
        {
            if (readBuffer != null) lock (readBuffer)
            {
                // Refills when the buffer is empty or its fill ratio is below ReadBufferThreshold.
                // For example, capacity 100, threshold 0.5 and 40 bytes left give a ratio of 0.4,
                // so 60 bytes are read starting at Position + 40, right after the buffered bytes.
                if (!EndOfFileReached && (readBuffer.Count == 0 || (float)readBuffer.Count / readBuffer.Capacity < ReadBufferThreshold))
                {
                    int readCount = readBuffer.Capacity - readBuffer.Count;

                    byte[] bytes = new byte[readCount];
                    using (var fs = GetReadStream())
                    {
                        fs.Position = Position + readBuffer.Count;
                        int readBytes = fs.Read(bytes, 0, readCount);

                        readBuffer.AddRange(bytes.Take(readBytes));
                        // The flag is set only when the buffer is still empty after the read,
                        // meaning no byte is left to read at all.
                        EndOfFileReached = readBuffer.Count == 0;
                    }
                }
            }
        }

        /// <summary>
        /// Each caller in this class uses this overload after draining the buffer, so starting at
        /// Position with no Count offset continues right after the bytes just consumed; it reuses
        /// the caller's open stream.
        /// </summary>
        protected void CheckReadBuffer(FileStream fs)
        {
            if (readBuffer != null) lock (readBuffer)
            {
                if (!EndOfFileReached && (readBuffer.Count == 0 || (float)readBuffer.Count / readBuffer.Capacity < ReadBufferThreshold))
                {
                    int readCount = readBuffer.Capacity - readBuffer.Count;
                    byte[] bytes = new byte[readCount];

                    fs.Position = Position;

                    int readBytes = fs.Read(bytes, 0, readCount);

                    readBuffer.AddRange(bytes.Take(readBytes));
                    EndOfFileReached = readBuffer.Count == 0;
                }
            }
        }

        public FileAttributes GetAttributes() => File.GetAttributes(Filepath);
        public bool HasAttributes(FileAttributes fileAttributes) => GetAttributes().HasFlag(fileAttributes);
        /// <summary>
        /// Replaces all attributes; AddAttributes and RemoveAttributes build on it with a
        /// read-modify-write, so removing ReadOnly from ReadOnly|Archive leaves Archive.
        /// </summary>
        public void OverrideAttributes(FileAttributes fileAttributes) => File.SetAttributes(Filepath, fileAttributes);
        public void SetAttributes(FileAttributes fileAttributes, bool value)
        {
            if (value) AddAttributes(fileAttributes);
            else RemoveAttributes(fileAttributes);
        }
        public void AddAttributes(FileAttributes fileAttributes) => OverrideAttributes(GetAttributes() | fileAttributes);
        public void RemoveAttributes(FileAttributes fileAttributes) => OverrideAttributes(GetAttributes() & ~fileAttributes);

        /// <param name="fileMode"></param>
        /// <param name="fileAccess"></param>
        /// <param name="fileShare"></param>
        /// <returns>The file stream. Use <c>FileStream.Close()</c> to release resources immediately.</returns>
        public virtual FileStream GetReadStream(FileMode fileMode = FileMode.Open, FileAccess fileAccess = FileAccess.Read, FileShare fileShare = FileShare.Read)
        {
            return File.Open(Filepath, fileMode, fileAccess, fileShare);
        }
        /// <param name="fileMode"></param>
        /// <param name="fileAccess"></param>
        /// <param name="fileShare"></param>
        /// <returns>The file stream. Use <c>FileStream.Close()</c> to release resources immediately.</returns>
        public virtual FileStream GetWriteStream(FileMode fileMode = FileMode.OpenOrCreate, FileAccess fileAccess = FileAccess.ReadWrite, FileShare fileShare = FileShare.None)
        {
            // Missing folders on the path are created before opening; with the default
            // FileShare.None, no other stream can hold the file open at the same time.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Filepath)));
            return File.Open(Filepath, fileMode, fileAccess, fileShare);
        }

        public virtual string ReadLine()
        {
            var sb = new StringBuilder();
            bool newLineFound = false;

            if (readBuffer != null)
            {
                lock (readBuffer)
                {
                    string c;

                    // Consumes buffered bytes one at a time, each byte becoming one char; the '\n'
                    // is consumed and counted in pos but not appended.
                    while (readBuffer.Count > 0)
                    {
                        c = ((char)readBuffer[0]).ToString();
                        readBuffer.RemoveAt(0);
                        pos++;

                        if (c == "\n")
                        {
                            newLineFound = true;
                            // The line ended inside the buffer, so only a top-up is needed and the
                            // file path below is skipped.
                            CheckReadBuffer();
                            break;
                        }

                        sb.Append(c);
                    }
                }
            }

            // Reached with no buffer or a drained buffer; reading continues byte by byte from the
            // file at pos until '\n' or the end of the file.
            if (!newLineFound) using (var fs = GetReadStream())
                {
                    int c;
                    string s;

                    fs.Position = Position;
                    while (!((c = fs.ReadByte()) < 0))
                    {
                        pos++;
                        if ((s = ((char)c).ToString()) == "\n") break;

                        sb.Append(s);
                    }

                    EndOfFileReached = fs.Position >= fs.Length;
                
                    CheckReadBuffer(fs);
                }

            // a line ends with '\n', or with "\r\n" as Environment.NewLine on Windows
            if (sb.Length > 0 && sb[sb.Length - 1] == '\r') sb.Length--;
            // An empty result means either an empty line or the end of the file, so callers check
            // EndOfFileReached to tell them apart.
            return sb.ToString();
        }

        public virtual string ReadText(int length)
        {
            var buffer = new List<byte>(length);

            int read = 0;

            if (readBuffer != null)
            {
                lock (readBuffer)
                {
                    // Takes as many bytes as the buffer can supply, up to length, and then fetches
                    // the rest from the file.
                    int readCount = Math.Min(length, readBuffer.Count);

                    buffer.AddRange(readBuffer.GetRange(0, readCount));
                    readBuffer.RemoveRange(0, readCount);

                    read += readCount;
                    pos += readCount;
                }
            }

            if (read == length) CheckReadBuffer();
            else using (var fs = GetReadStream())
                {
                    var bytes = new byte[length - read];
                    fs.Position = Position;
                    int readBytes = fs.Read(bytes, 0, bytes.Length);

                    pos += readBytes;
                    read += readBytes;
                    EndOfFileReached = fs.Position >= fs.Length;

                    // The whole array is appended even when the file had fewer bytes, so GetString
                    // below is limited to read; length 10 with 4 bytes buffered and 3 left in the
                    // file gives read 7.
                    buffer.AddRange(bytes);

                    CheckReadBuffer(fs);
                }

            return ByteConverter.GetString(buffer.ToArray(), 0, read);
        }

        public virtual byte ReadByte()
        {
            int data;

            if (readBuffer != null)
            {
                lock (readBuffer)
                {
                    CheckReadBuffer();
                    // CheckReadBuffer above refills an empty buffer first. If it is still empty,
                    // the file is exhausted and 0 is returned, the same value as a real zero byte,
                    // so EndOfFileReached tells them apart.
                    if ((data = readBuffer.Count > 0 ? readBuffer[0] : -1) < 0) return 0;
                    readBuffer.RemoveAt(0);

                    pos++;
                    CheckReadBuffer();
                }
            }
            else using (var fs = GetReadStream())
                {
                    fs.Position = Position;
                    data = fs.ReadByte();

                    if (data >= 0) pos++;
                    EndOfFileReached = fs.Position >= fs.Length;
                }

            if (data < 0)
            {
                EndOfFileReached = true;
                return 0;
            }
            else return (byte)data;
        }

        /// <summary>
        /// Reads from the stream's current position, which the caller must set, and advances pos by
        /// one.
        /// </summary>
        protected virtual byte ReadByte(FileStream fs)
        {
            pos++;
            return (byte)fs.ReadByte();
        }

        public virtual byte[] Read(int bytes, out int bytesRead)
        {
            var buffer = new List<byte>(bytes);
            bytesRead = 0;

            if (readBuffer != null)
            {
                lock (readBuffer)
                {
                    int readCount = Math.Min(bytes, readBuffer.Count);

                    buffer.AddRange(readBuffer.GetRange(0, readCount));
                    readBuffer.RemoveRange(0, readCount);

                    bytesRead += readCount;
                    pos += readCount;
                }
            }

            if (bytesRead == bytes) CheckReadBuffer();
            else using (var fs = GetReadStream())
                {
                    var read = new byte[bytes - bytesRead];
                    fs.Position = Position;
                    int readCount = fs.Read(read, 0, read.Length);

                    pos += readCount;
                    bytesRead += readCount;
                    EndOfFileReached = fs.Position >= fs.Length;

                    // Only bytes actually read are appended, so the returned array's length always
                    // equals bytesRead.
                    buffer.AddRange(read.Take(readCount));

                    CheckReadBuffer(fs);
                }

            return buffer.ToArray();
        }

        public virtual int Read(byte[] data, int offset, int count)
        {
            // data must have room for count bytes from offset; the return value can be below count
            // at the end of the file.
            byte[] bytes = Read(count, out int bytesRead);

            for (int i = 0; i < bytes.Length; i++)
                data[offset + i] = bytes[i];

            return bytesRead;
        }

        /// <param name="text"></param>
        public virtual void WriteLine(string text) => Write(text + Environment.NewLine);
        public virtual void Write(string text) => Write(ByteConverter.GetBytes(text));
        public virtual void Write(byte data)
        {
            lock (writeBuffer) { writeBuffer.Add(data); }
            // Writes never touch pos or the read buffer; with AutoFlush off, the bytes wait for
            // Flush, the timer or Dispose.
            if (AutoFlush) Flush(false);
        }
        public virtual void Write(IEnumerable<byte> data)
        {
            lock (writeBuffer) { writeBuffer.AddRange(data); }
            if (AutoFlush) Flush(false);
        }
        public virtual void Write(ByteList data)
        {
            lock (writeBuffer) { writeBuffer.AddRange(data.ToArray()); }
            if (AutoFlush) Flush(false);
        }
        public virtual void Write(IByteConvertable convertable)
        {
            lock (writeBuffer) { writeBuffer.AddRange(convertable.GetBytes()); }
            if (AutoFlush) Flush(false);
        }

        /// <param name="verify">Verify data for this flush only</param>
        public virtual bool Flush(bool verify = false)
        {
            try
            {
                bool flushed = true;
                lock (writeBuffer)
                {
                    if (writeBuffer.Count > 0)
                    {
                        byte[] bytes = writeBuffer.ToArray();

                        using (var fs = GetWriteStream())
                        {
                            // Writes always append at the end of the file, independent of
                            // Position.
                            fs.Seek(0, SeekOrigin.End); // set file pointer to end

                            fs.Write(bytes, 0, bytes.Length);

                            if (VerifyWhenFlushing || verify)
                            {
                                // Verification reads the just-written bytes back, stops at the
                                // first mismatch, and raises OnSaveFailed with the whole batch.
                                fs.Seek(-bytes.Length, SeekOrigin.End); // set file pointer back

                                for (int i = 0; flushed && i < bytes.Length; i++)
                                    flushed &= (bytes[i] == fs.ReadByte());

                                if (!flushed) OnSaveFailed?.Invoke(bytes);
                            }
                        }
                        // The buffer is cleared even when verification failed, so the failed bytes
                        // are only available through OnSaveFailed.
                        writeBuffer.Clear();
                    }
                }
                return flushed;
            }
            catch (Exception)
            {
                // On an exception the buffer is left intact, so the next Flush retries the same
                // bytes after OnSaveFailed has seen them.
                lock (writeBuffer) { OnSaveFailed?.Invoke(writeBuffer.ToArray()); }
                return false;
            }
        }

        public virtual void Clear() => Clear(Filepath);

        [Obsolete("Use Dispose() instead")]
        public virtual void Close() => Dispose();
        public virtual void Dispose()
        {
            // The timer is stopped first so no periodic flush is scheduled after this final flush
            // of the remaining bytes.
            StopTimer();
            Flush();
        }
        #endregion

        #region Static
        public static FileManager Create(string filePath, bool createFolders = true)
        {
            if (createFolders) Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            // File.Create truncates an existing file to zero length; closing the handle at once
            // lets later read and write streams open the file.
            File.Create(filePath).Close();

            return new FileManager(filePath);
        }

        public static byte[] ReadAllBytes(string filePath) => File.ReadAllBytes(filePath);
        /// <summary>
        /// ASCII decoding turns every byte above 127 into '?'.
        /// </summary>
        public static string ReadAllText(string filePath) => File.ReadAllText(filePath, Encoding.ASCII);
        public static string[] ReadAllLines(string filePath) => File.ReadAllLines(filePath, Encoding.ASCII);
        /// <summary>
        /// Returns false only for a missing file; other read errors still throw.
        /// </summary>
        public static bool TryReadAllBytes(string filePath, out byte[] bytes)
        {
            if (File.Exists(filePath))
            {
                bytes = File.ReadAllBytes(filePath);
                return true;
            }
            else
            {
                bytes = null;
                return false;
            }
        }
        public static bool TryReadAllText(string filePath, out string text)
        {
            if (File.Exists(filePath))
            {
                text = File.ReadAllText(filePath, Encoding.ASCII);
                return true;
            }
            else
            {
                text = null;
                return false;
            }
        }
        public static bool TryReadAllLines(string filePath, out string[] lines)
        {
            if (File.Exists(filePath))
            {
                lines = File.ReadAllLines(filePath, Encoding.ASCII);
                return true;
            }
            else
            {
                lines = null;
                return false;
            }
        }

        /// <summary>
        /// Truncates the file to zero bytes, creating it if it does not exist.
        /// </summary>
        public static void Clear(string filePath) => File.WriteAllBytes(filePath, new byte[0]);
        /// <summary>
        /// Overwrites an existing target by default.
        /// </summary>
        public static void Copy(string source, string target, bool overwrite = true) => File.Copy(source, target, overwrite);
        public static void Move(string source, string target) => File.Move(source, target);
        public static void Delete(string path) => File.Delete(path);
        #endregion
    }
}
