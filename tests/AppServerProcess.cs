using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KRlEdnfoBD.Tests
{
	/// <summary>
	/// Runs the app server stand-in as its own process on a free loopback port. Its tests hold one
	/// session at a time, as the stand-in serves one client at a time.
	/// </summary>
	public sealed class AppServerProcess : IDisposable
	{
		public readonly string Port;
		private Process process;

		public AppServerProcess()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
			listener.Stop();
			Start();
		}

		private void Start()
		{
			string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AppServerProcess).Assembly.CodeBase).LocalPath), "AppServer.exe");
			process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port) {
				UseShellExecute = false, RedirectStandardOutput = true
			});
			process.StandardOutput.ReadLine();
			process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
		}

		/// <summary>Kills the stand-in and starts it again on the same port: every session is lost.</summary>
		public void Restart()
		{
			Dispose();
			Start();
		}

		/// <summary>A client connected to the stand-in and signed in as the COM client does.</summary>
		public KRlEdnfo SignedIn()
		{
			var client = new KRlEdnfo();
			object data;
			string error;

			client.Set_Appserver("localhost", Port);
			client.ProgramLogin(new object[] { "admin", "clave" }, out data, out error);
			return client;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
