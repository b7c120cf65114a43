/*
 * Connects to the server, then keeps running until Enter is pressed.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace BraraNex
{
	[StandardModule]
	internal sealed class modMain
	{
		public static void Main()
		{
			ClientTCP.Connect();
			Console.ReadLine();
		}
	}
}
