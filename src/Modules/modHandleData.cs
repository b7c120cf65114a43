/*
 * Joins any bytes kept from the previous call to the front of the new chunk, prints the text of
 * each complete id-1 packet and keeps an unfinished frame in pendingBuff.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace BraraNex
{
	[StandardModule]
	internal sealed class modHandleData
	{
		public static byte[] pendingBuff = new byte[0];

		public static void HandleData(byte[] data)
		{
			data = [.. pendingBuff, .. data];
			int num = 0;
			checked
			{
				while (num + 8 <= data.Length)
				{
					ByteBuffer byteBuffer = new ByteBuffer();
					byteBuffer.WriteBytes(data[num..]);
					int length = (int)byteBuffer.ReadLong();
					if (length > byteBuffer.Length())
					{
						break;
					}

					if (byteBuffer.ReadLong() == 1)
					{
						Console.WriteLine(byteBuffer.ReadString());
					}

					byteBuffer.Dispose();
					// A frame is the 8-byte length plus that many bytes, so a 20-byte payload
					// moves num on by 28.
					num += 8 + length;
				}

				pendingBuff = data[num..];
			}
		}
	}
}
