/*
 * Reads big-endian integers from a string whose characters stand for byte values, bounded by the
 * stored Length rather than the string's own length. A read that would run past Length or start
 * below zero clears the caller's ok flag and returns zero. A successful read leaves ok untouched,
 * so a caller can chain several reads and check once.
 */
using System.CodeDom.Compiler;

namespace BinaryReading
{
	internal class BufferReader
	{
		protected string Source;

		protected string Data;

		protected int Length;

		protected bool IsOpen;

		public BufferReader(string data, int length, bool isOpen)
		{
			Source = (Data = data);
			Length = length;
			IsOpen = isOpen;
		}

		protected virtual int ReadByte(int offset, ref bool ok)
		{
			if (offset < 0 || offset >= Length)
			{
				ok = false;
				return 0;
			}
			return Data[offset];
		}

		protected int ReadInt16(int offset, ref bool ok)
		{
			if (offset < 0 || offset + 1 >= Length)
			{
				ok = false;
				return 0;
			}
			int num = Data[offset];
			num = (num << 8) + Data[offset + 1];
			if ((num & 0x8000) != 0)
			{
				// This sign-extends the 16-bit value: bytes 0xFF, 0xFE give 0xFFFE, which becomes
				// -2.
				num |= -65536;
			}
			return num;
		}

		protected uint ReadUInt(int offset, int count, ref bool ok)
		{
			if (offset < 0 || offset + count > Length)
			{
				ok = false;
				return 0u;
			}
			uint num = 0u;
			for (int i = 0; i < count; i++)
			{
				// Each step shifts earlier bytes up, so the first byte ends up most significant.
				// With count above 4, leading bytes shift out of the uint.
				num = (num << 8) + Data[offset + i];
			}
			return num;
		}

		protected int ReadUInt16(int offset, ref bool ok)
		{
			if (offset < 0 || offset + 1 >= Length)
			{
				ok = false;
				return 0;
			}
			return (Data[offset] << 8) + Data[offset + 1];
		}

		public BufferReader()
		{
		}
	}
}
