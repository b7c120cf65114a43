/*
 * Runs ClientTCP against a local listener whose port is written into MySettings, then checks three
 * things: the announce sent on connect, info packets split across writes, and the message shown
 * when nothing listens. ClientTCP keeps its socket in the static PlayerSocket, so Listen closes
 * any socket an earlier test left open. Printed output turns up only after Connect returns, so the
 * tests poll the captured writer with WaitFor.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BraraNex;
using BraraNex.My;
using Xunit;

// One class, so that the tests that swap Console.Out never run side by side.
public class ClientTCPTests
{
	static TcpListener Listen()
	{
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		ClientTCP.PlayerSocket?.Close();
		MySettings.Default["ServerIP"] = "127.0.0.1";
		MySettings.Default["ServerPort"] = ((IPEndPoint)listener.LocalEndpoint).Port;
		return listener;
	}

	static StringWriter Capture()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		return output;
	}

	static string WaitFor(StringWriter output, string text)
	{
		string shown = "";
		// Tries up to 100 times at 50 ms (about 5 seconds), then returns whatever was shown so the
		// Assert can report it.
		for (int i = 0; i < 100 && !shown.Contains(text); i++)
		{
			Thread.Sleep(50);
			// Console.SetOut installs a synchronized wrapper that locks itself on every write, so
			// locking Console.Out keeps a write from landing in the middle of this read.
			lock (Console.Out)
			{
				shown = output.ToString();
			}
		}

		return shown;
	}

	static string ReadInfo(NetworkStream stream)
	{
		byte[] header = new byte[8];
		stream.ReadExactly(header);
		// This is the framing HandleData parses: an 8-byte length, then a payload whose first long
		// is the packet id.
		byte[] data = new byte[BitConverter.ToInt64(header)];
		stream.ReadExactly(data);
		ByteBuffer packet = new ByteBuffer();
		packet.WriteBytes(data);
		Assert.Equal(1, packet.ReadLong());
		return packet.ReadString();
	}

	static byte[] Info(string text)
	{
		ByteBuffer packet = new ByteBuffer();
		packet.WriteLong(1);
		packet.WriteString(text);
		ByteBuffer framed = new ByteBuffer();
		// The length covers the id and the string but not the 8-byte header.
		framed.WriteLong(packet.Count());
		framed.WriteBytes(packet.ToArray());
		return framed.ToArray();
	}

	[Fact]
	public void ConnectAnnouncesOnce()
	{
		TcpListener listener = Listen();
		ClientTCP.Connect();
		using TcpClient server = listener.AcceptTcpClient();
		Assert.EndsWith("HA INICIADO LAUNCHER CALTEREL/SOLBEREN USER:" + Environment.UserName, ReadInfo(server.GetStream()));
		Thread.Sleep(500);
		// A second announce from the client would still be waiting here and fail the test.
		Assert.Equal(0, server.Available);
		ClientTCP.PlayerSocket.Close();
		listener.Stop();
	}

	[Fact]
	public void InfoPacketsAreShownUntilTheServerCloses()
	{
		TcpListener listener = Listen();
		StringWriter output = Capture();
		ClientTCP.Connect();
		using (TcpClient server = listener.AcceptTcpClient())
		{
			ReadInfo(server.GetStream());
			byte[] sent = [.. Info("primero"), .. Info("segundo")];
			// Holding back the last 3 bytes splits the second frame, so the client must keep the
			// partial frame and finish it on the next chunk.
			server.GetStream().Write(sent, 0, sent.Length - 3);
			Thread.Sleep(300);
			server.GetStream().Write(sent, sent.Length - 3, 3);
		}

		// Closing server at the end of the using block is what makes the client print Desconectado
		// after both packets.
		string expected = string.Join(Environment.NewLine, "primero", "segundo", "Desconectado");
		Assert.Contains(expected, WaitFor(output, expected));
		listener.Stop();
	}

	[Fact]
	public void NoServerShowsConnectionFailed()
	{
		// The port was free a moment ago and now has nothing listening, so Connect fails.
		Listen().Stop();
		StringWriter output = Capture();
		ClientTCP.Connect();
		Assert.Contains("Conexión fallida", WaitFor(output, "Conexión fallida"));
	}
}
