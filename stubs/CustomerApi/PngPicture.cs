// Stand-in backend: the pictures it serves for listings, offer requests and people, generated as
// small PNG files whose colours follow from their name.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace CustomerApi
{
    internal static class PngPicture
    {
        const int Width = 96;
        const int Height = 64;
        static readonly uint[] CrcTable = BuildCrcTable();

        /// <summary>
        /// A 96x64 picture: a sky band over a ground band, coloured from a hash of the name, with a
        /// simple house shape in the middle.
        /// </summary>
        public static byte[] Create(string name)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(name ?? string.Empty));
            var sky = (hash[0] / 2 + 100, hash[1] / 2 + 140, 230);
            var ground = (hash[2] / 3 + 60, hash[3] / 3 + 110, hash[4] / 4 + 40);
            var wall = (hash[5] / 2 + 120, hash[6] / 2 + 100, hash[7] / 2 + 80);

            var raw = new byte[(Width * 3 + 1) * Height];
            var offset = 0;
            for (var y = 0; y < Height; y++)
            {
                raw[offset++] = 0;
                for (var x = 0; x < Width; x++)
                {
                    var inRoof = y >= 14 && y < 30 && Math.Abs(x - 48) <= (y - 14) * 2;
                    var inWall = y >= 30 && y < 52 && x >= 26 && x <= 70;
                    var colour = inRoof || inWall ? wall : y < 44 ? sky : ground;
                    raw[offset++] = (byte)colour.Item1;
                    raw[offset++] = (byte)colour.Item2;
                    raw[offset++] = (byte)colour.Item3;
                }
            }

            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            WriteBigEndian(header, 0, Width);
            WriteBigEndian(header, 4, Height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            using (var compressed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw);
                }

                WriteChunk(png, "IDAT", compressed.ToArray());
            }

            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length);
            var typeBytes = Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes);
            stream.Write(data);
            var crc = 0xFFFFFFFFu;
            crc = Update(crc, typeBytes);
            crc = Update(crc, data);
            var crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, (int)(crc ^ 0xFFFFFFFFu));
            stream.Write(crcBytes);
        }

        static uint Update(uint crc, byte[] data)
        {
            foreach (var b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }

        static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }

        static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
