/*
 * Builds and parses byte messages. Writers append values to a growing list in BitConverter's
 * machine byte order. Readers decode from a cursor, readPos, which only moves forward until Clear.
 * Reads use readBuff, an array copy of the list that is rebuilt only when buffUpdated shows writes
 * happened since the last copy. Strings are an int length followed by that many ASCII bytes, so
 * WriteString and ReadString must be used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BraraNex
{
	public class ByteBuffer : IDisposable
	{
		private List<byte> Buff;

		private byte[] readBuff;

		private int readPos;

		/// <summary>
		/// Set by every Write method and cleared when a read copies Buff into readBuff, so the copy
		/// is made once per batch of writes rather than on every read.
		/// </summary>
		private bool buffUpdated;

		private bool disposedValue;

		public ByteBuffer()
		{
			buffUpdated = false;
			Buff = new List<byte>();
			readPos = 0;
		}

		public long GetReadPos()
		{
			return readPos;
		}

		public byte[] ToArray()
		{
			return Buff.ToArray();
		}

		public int Count()
		{
			return Buff.Count;
		}

		public int Length()
		{
			// Counts the bytes still unread; for example, 12 bytes written and one ReadLong done
			// gives 12 - 8 = 4.
			return checked(Count() - readPos);
		}

		public void Clear()
		{
			Buff.Clear();
			readPos = 0;
		}

		public void WriteBytes(byte[] Input)
		{
			Buff.AddRange(Input);
			buffUpdated = true;
		}

		public void WriteShort(short Input)
		{
			Buff.AddRange(BitConverter.GetBytes(Input));
			buffUpdated = true;
		}

		public void WriteInteger(int Input)
		{
			Buff.AddRange(BitConverter.GetBytes(Input));
			buffUpdated = true;
		}

		public void WriteLong(long Input)
		{
			Buff.AddRange(BitConverter.GetBytes(Input));
			buffUpdated = true;
		}

		public void WriteString(string Input)
		{
			// The prefix is the character count, and ASCII gives one byte per character, so it
			// equals the number of bytes ReadString reads back.
			Buff.AddRange(BitConverter.GetBytes(Input.Length));
			Buff.AddRange(Encoding.ASCII.GetBytes(Input));
			buffUpdated = true;
		}

		public int ReadInteger(bool moveReadPos = true)
		{
			int result = default;
			// On an empty or fully read buffer this returns 0 and leaves the cursor where it is,
			// while ReadShort and ReadLong throw in that case.
			if (Buff.Count > readPos)
			{
				if (buffUpdated)
				{
					readBuff = Buff.ToArray();
					buffUpdated = false;
				}

				// Reads four bytes from the copy at the cursor; if fewer than four remain,
				// BitConverter throws.
				int num = BitConverter.ToInt32(readBuff, readPos);
				if (moveReadPos & (Buff.Count > readPos))
				{
					readPos = checked(readPos + 4);
				}

				result = num;
			}

			return result;
		}

		public string ReadString(bool moveReadPos = true)
		{
			int num = ReadInteger();
			if (buffUpdated)
			{
				readBuff = Buff.ToArray();
				buffUpdated = false;
			}

			// Decodes num bytes that start right after the length prefix; an empty string leaves
			// the cursor where it is.
			string result = Encoding.ASCII.GetString(readBuff, readPos, num);
			if (moveReadPos & (Buff.Count > readPos) && result.Length > 0)
			{
				readPos = checked(readPos + num);
			}

			return result;
		}

		public byte[] ReadBytes(bool moveReadPos = true)
		{
			if (buffUpdated)
			{
				readBuff = Buff.ToArray();
				buffUpdated = false;
			}

			// Returns all unread bytes at once, taken from the list rather than the copy; the
			// cursor then moves to the end of the list.
			byte[] result = Buff.GetRange(readPos, Length()).ToArray();
			if (moveReadPos & (Buff.Count > readPos))
			{
				readPos = checked(readPos + Length());
			}

			return result;
		}

		public short ReadShort(bool moveReadPos = true)
		{
			if (Buff.Count > readPos)
			{
				if (buffUpdated)
				{
					readBuff = Buff.ToArray();
					buffUpdated = false;
				}

				short num = BitConverter.ToInt16(readBuff, readPos);
				if (moveReadPos & (Buff.Count > readPos))
				{
					readPos = checked(readPos + 2);
				}

				return num;
			}

			throw new Exception("Byte Buffer Supero limite, checkea si estas viendo en valor correcto");
		}

		public long ReadLong(bool moveReadPos = true)
		{
			if (Buff.Count > readPos)
			{
				if (buffUpdated)
				{
					readBuff = Buff.ToArray();
					buffUpdated = false;
				}

				long num = BitConverter.ToInt64(readBuff, readPos);
				if (moveReadPos & (Buff.Count > readPos))
				{
					readPos = checked(readPos + 8);
				}

				return num;
			}

			throw new Exception("Byte Buffer Supero limite, checkea si estas viendo en valor correcto");
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Only the list is emptied; readBuff keeps its last copy.
					Buff.Clear();
				}

				readPos = 0;
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
