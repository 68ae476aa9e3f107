/*
 * Writes index files in the layout IndexInput reads. Numbers go through BitConverter or as 7-bit
 * variable-length values; strings are a byte count followed by UTF-8 bytes. Close and Dispose hand
 * the stream back to the owning Directory.
 */
using System;
using System.IO;
using System.Text;

namespace Zallavio.SearchEngine.DA3.FS
{
    /// <summary>Writes an index file in the form <see cref="IndexInput"/> reads.</summary>
    internal class IndexOutput : IDisposable
    {
        private Directory directory;
        private Stream stream;

        internal IndexOutput(Directory directory, Stream stream)
        {
            this.directory = directory;
            this.stream = stream;
        }

        public void WriteByte(byte b)
        {
            stream.WriteByte(b);
        }

        public void WriteShort(short s)
        {
            stream.Write(BitConverter.GetBytes(s), 0, 2);
        }

        public void WriteInt(int i)
        {
            stream.Write(BitConverter.GetBytes(i), 0, 4);
        }

        public void WriteLong(long l)
        {
            stream.Write(BitConverter.GetBytes(l), 0, 8);
        }

        public void WriteVInt(int i)
        {
            // The cast to uint makes a negative int take five bytes; ReadVInt's cast back to int
            // restores it. For example, -1 is written as 0xFFFFFFFF and read back as -1.
            WriteVLong((uint)i);
        }

        public void WriteVLong(long l)
        {
            ulong v = (ulong)l;
            // Writes low 7-bit groups first, each with the high bit set, until at most 7 bits
            // remain. For example, 300 becomes 0xAC 0x02.
            while (v > 0x7F)
            {
                stream.WriteByte((byte)((v & 0x7F) | 0x80));
                v >>= 7;
            }
            stream.WriteByte((byte)v);
        }

        public void WriteString(string s)
        {
            // A null string is written as empty, so it reads back as "".
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
            WriteVInt(bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        public long GetFilePointer()
        {
            return stream.Position;
        }

        public void Seek(long pos)
        {
            stream.Seek(pos, SeekOrigin.Begin);
        }

        public void Close()
        {
            directory.Release(stream);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
