// Stand-in for the CALTEREL/SOLBEREN launcher's server, which cannot be had here: it takes
// launchers one after another on 127.0.0.1:30143, prints each packet they send and answers
// each info packet (id 1) with an info packet of its own.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BraraNex;

TcpListener listener = new TcpListener(IPAddress.Loopback, 30143);
listener.Start();
Console.WriteLine("Servidor escuchando en 127.0.0.1:30143");
while (true)
{
	using TcpClient client = listener.AcceptTcpClient();
	NetworkStream stream = client.GetStream();
	Console.WriteLine("Launcher conectado: " + client.Client.RemoteEndPoint);
	byte[] header = new byte[8];
	try
	{
		while (stream.ReadAtLeast(header, 8, false) == 8)
		{
			byte[] data = new byte[BitConverter.ToInt64(header)];
			stream.ReadExactly(data);
			ByteBuffer packet = new ByteBuffer();
			packet.WriteBytes(data);
			long id = packet.ReadLong();
			if (id != 1)
			{
				Console.WriteLine("Paquete " + id + " desconocido");
				continue;
			}

			string text = packet.ReadString();
			Console.WriteLine("Paquete " + id + ": " + text);
			ByteBuffer answer = new ByteBuffer();
			answer.WriteLong(1);
			answer.WriteString("Recibido: " + text);
			ByteBuffer framed = new ByteBuffer();
			framed.WriteLong(answer.Count());
			framed.WriteBytes(answer.ToArray());
			stream.Write(framed.ToArray());
		}
	}
	catch (IOException)
	{
	}
	Console.WriteLine("Launcher desconectado");
}
