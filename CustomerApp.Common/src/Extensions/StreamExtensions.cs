/*
 * Copies a stream from its current position to its end into a new byte array; the source is
 * neither rewound nor disposed.
 */
using System.IO;

namespace CustomerApp.Common.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
