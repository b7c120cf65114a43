/*
 * Keeps one shared TCP connection to the server set in the application settings and exchanges
 * length-prefixed messages over it. Connect starts an asynchronous connect. ConnectCallback opens
 * the stream, starts the read loop and sends a start notice. OnReceive hands each received chunk
 * to modHandleData.HandleData and starts the next read until the server closes the connection. The
 * callbacks share the static fields, and ckConnecting stops a second Connect while one is pending.
 */
using System;
using System.Net.Sockets;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BraraNex
{
	[StandardModule]
	internal sealed class ClientTCP
	{
		public static TcpClient PlayerSocket;

		private static bool ckConnecting;

		private static bool ckConnected;

		private static NetworkStream myStream;

		private static byte[] asyncBuff;

		public static void Connect()
		{
			string ip = My.MySettings.Default.ServerIP;
			int port = My.MySettings.Default.ServerPort;
			Console.WriteLine("Conectandote al servidor: " + ip + ":" + Conversions.ToString(port));
			if (PlayerSocket != null)
			{
				try
				{
					// A live or pending connection is kept; only a closed socket is discarded and
					// replaced.
					if (PlayerSocket.Connected | ckConnecting)
					{
						return;
					}

					PlayerSocket.Close();
					PlayerSocket = null;
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();
				}
			}

			PlayerSocket = new TcpClient();
			PlayerSocket.ReceiveBufferSize = 4096;
			PlayerSocket.SendBufferSize = 4096;
			asyncBuff = new byte[8193];
			modHandleData.pendingBuff = new byte[0];
			ckConnecting = true;
			PlayerSocket.BeginConnect(ip, port, ConnectCallback, PlayerSocket);
		}

		public static void ConnectCallback(IAsyncResult ar)
		{
			try
			{
				PlayerSocket.EndConnect(ar);
				if (!PlayerSocket.Connected)
				{
					ckConnected = false;
					ckConnecting = false;
					Console.WriteLine("Conexión fallida no conected");
					return;
				}

				myStream = PlayerSocket.GetStream();
				myStream.BeginRead(asyncBuff, 0, 8192, OnReceive, null);
				Console.WriteLine("Conexión establecida");
				ckConnecting = false;
				ckConnected = true;
				SendInfo("HA INICIADO LAUNCHER CALTEREL/SOLBEREN USER:" + Environment.UserName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ckConnecting = false;
				ckConnected = false;
				Console.WriteLine("Conexión fallida");
				ProjectData.ClearProjectError();
			}
		}

		public static void OnReceive(IAsyncResult ar)
		{
			try
			{
				int num = myStream.EndRead(ar);
				// Copies only the num bytes received, because the next BeginRead reuses asyncBuff.
				byte[] array = new byte[num];
				Buffer.BlockCopy(asyncBuff, 0, array, 0, num);
				// A zero-byte read means the server closed the connection, so the loop ends
				// without starting another read.
				if (num == 0)
				{
					ckConnected = false;
					PlayerSocket.Close();
					Console.WriteLine("Desconectado");
				}
				else
				{
					modHandleData.HandleData(array);
					// Starting the next read only after HandleData returns means chunks are
					// handled one at a time and in order.
					myStream.BeginRead(asyncBuff, 0, 8192, OnReceive, null);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Console.WriteLine("Desconectado");
				ProjectData.ClearProjectError();
			}
		}

		public static void SendData(byte[] bytes)
		{
			try
			{
				ByteBuffer byteBuffer = new ByteBuffer();
				// UBound - LBound + 1 is the array length, written as an 8-byte long; for example,
				// a 20-byte payload goes out as 8 + 20 = 28 bytes.
				byteBuffer.WriteLong(checked(Information.UBound(bytes, 1) - Information.LBound(bytes, 1) + 1));
				byteBuffer.WriteBytes(bytes);
				myStream.Write(byteBuffer.ToArray(), 0, byteBuffer.ToArray().Length);
				byteBuffer.Dispose();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Console.WriteLine("Desconectado");
				ProjectData.ClearProjectError();
			}
		}

		public static void SendInfo(string info)
		{
			info = "<- [ " + Environment.UserName + "] ->" + info;
			ByteBuffer byteBuffer = new ByteBuffer();
			// A long 1 comes before the string, so the payload is 8 bytes, then a 4-byte length,
			// then the ASCII text.
			byteBuffer.WriteLong(1L);
			byteBuffer.WriteString(info);
			SendData(byteBuffer.ToArray());
			byteBuffer.Dispose();
		}
	}
}
