namespace GallaVia.Debug
{
    /// <summary>
    /// An abstract class to handle logging messages. The Instance property should be set upon application startup by a class that inherits from this one.
    /// </summary>
    public abstract class InternalLog
    {
        /// <summary>
        /// A static instance of an internal log object.
        /// </summary>
        public static InternalLog Instance { get; protected set; }

        /// <summary>
        /// Writes a message to the output on a newline.
        /// </summary>
        /// <param name="line">Message to write.</param>
        public abstract void WriteLine(string line);
    }
}
