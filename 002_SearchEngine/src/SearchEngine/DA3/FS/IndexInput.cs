/*
 * Reads index files written by IndexOutput: BitConverter numbers, VInt and VLong values, and
 * length-prefixed UTF-8 strings. Each read throws EndOfStreamException, naming the file, when the
 * stream ends early.
 */
using System;
using System.IO;
using System.Text;

namespace Zallavio.SearchEngine.DA3.FS
{
    /// <summary>Reads an index file: fixed-size little-endian numbers, variable-length numbers (7 bits a byte) and strings.</summary>
    internal class IndexInput : ICloneable, IDisposable
    {
        private Directory directory;
        private string name;
        private Stream stream;
        private byte[] buffer = new byte[8];

        internal IndexInput(Directory directory, string name, Stream stream)
        {
            this.directory = directory;
            this.name = name;
            this.stream = stream;
        }

        public byte ReadByte()
        {
            int b = stream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException(name);
            return (byte)b;
        }

        private byte[] ReadBytes(int count)
        {
            // Reads of 8 bytes or fewer reuse one shared buffer, so the bytes returned are valid
            // only until the next read.
            byte[] bytes = count <= buffer.Length ? buffer : new byte[count];
            int read = 0;
            while (read < count)
            {
                // Stream.Read may return fewer bytes than asked for, so the loop keeps reading
                // until count bytes have arrived.
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException(name);
                read += n;
            }
            return bytes;
        }

        public short ReadShort()
        {
            return BitConverter.ToInt16(ReadBytes(2), 0);
        }

        public int ReadInt()
        {
            return BitConverter.ToInt32(ReadBytes(4), 0);
        }

        public long ReadLong()
        {
            return BitConverter.ToInt64(ReadBytes(8), 0);
        }

        public int ReadVInt()
        {
            return (int)ReadVLong();
        }

        public long ReadVLong()
        {
            // Each byte carries 7 bits, low bits first, and a set high bit means another byte
            // follows. For example, the bytes 0xAC 0x02 give 44 plus 2 shifted left by 7, which is
            // 300.
            byte b = ReadByte();
            long i = b & 0x7F;
            for (int shift = 7; (b & 0x80) != 0; shift += 7)
            {
                b = ReadByte();
                i |= (b & 0x7FL) << shift;
            }
            return i;
        }

        public string ReadString()
        {
            int length = ReadVInt();
            // The length is passed explicitly because the shared buffer may be longer than the
            // string.
            return Encoding.UTF8.GetString(ReadBytes(length), 0, length);
        }

        public void Seek(long pos)
        {
            stream.Seek(pos, SeekOrigin.Begin);
        }

        public long GetFilePointer()
        {
            return stream.Position;
        }

        public long Length()
        {
            return stream.Length;
        }

        public void Close()
        {
            directory.Release(stream);
        }

        /// <summary>Opens the same file again, positioned where this input is.</summary>
        public object Clone()
        {
            // The clone has a stream of its own, tracked by the directory, so closing it leaves
            // this input open.
            IndexInput clone = directory.OpenInput(name);
            clone.Seek(GetFilePointer());
            return clone;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
