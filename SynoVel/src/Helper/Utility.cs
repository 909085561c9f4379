using System.IO;

namespace SynoVel.Helper
{
    internal static class Utility
    {
        /// <summary>
        /// A temporary file, deleted when the stream is closed.
        /// </summary>
        public static Stream TempStream()
        {
            return new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// The first length bytes of stream, copied into a temporary stream.
        /// </summary>
        public static Stream TempStream(Stream stream, int length)
        {
            Stream temp = TempStream();
            byte[] buffer = new byte[81920];
            int read;
            stream.Position = 0;
            while (length > 0 && (read = stream.Read(buffer, 0, System.Math.Min(buffer.Length, length))) > 0)
            {
                temp.Write(buffer, 0, read);
                length -= read;
            }
            return temp;
        }
    }
}
