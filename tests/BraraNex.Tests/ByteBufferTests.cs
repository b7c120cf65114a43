/*
 * Checks that ByteBuffer reads values back in the order written, that a peek does not move the
 * read position, and that reading beyond the written bytes throws.
 */
using System;
using BraraNex;
using Xunit;

public class ByteBufferTests
{
	[Fact]
	public void ValuesReadBackInTheOrderWritten()
	{
		ByteBuffer buffer = new ByteBuffer();
		buffer.WriteShort(7);
		buffer.WriteInteger(-123456);
		buffer.WriteLong(1L << 40);
		buffer.WriteString("hola");
		buffer.WriteBytes([1, 2, 3]);
		Assert.Equal(7, buffer.ReadShort());
		Assert.Equal(-123456, buffer.ReadInteger());
		// Passing false only peeks, so the next line reads the same long again.
		Assert.Equal(1L << 40, buffer.ReadLong(false));
		Assert.Equal(1L << 40, buffer.ReadLong());
		Assert.Equal("hola", buffer.ReadString());
		Assert.Equal([1, 2, 3], buffer.ReadBytes());
	}

	[Fact]
	public void ReadingPastTheEndThrows()
	{
		ByteBuffer buffer = new ByteBuffer();
		buffer.WriteLong(5);
		buffer.ReadLong();
		// xUnit's Assert.Throws wants the exact type, so ByteBuffer must throw Exception itself;
		// with no bytes left, even a 2-byte read fails.
		Assert.Throws<Exception>(() => buffer.ReadLong());
		Assert.Throws<Exception>(() => buffer.ReadShort());
	}
}
