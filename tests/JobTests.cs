using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KRlEdnfoBD.Tests
{
	/// <summary>One short test a job, through KRlEdnfo as the COM client calls it.</summary>
	public class JobTests : IClassFixture<AppServerProcess>
	{
		private readonly AppServerProcess server;

		public JobTests(AppServerProcess server)
		{
			this.server = server;
		}

		[Fact]
		public void Connect_OpensSessionChannelToTheServer()
		{
			IKRlEdnfo client = new KRlEdnfo();

			client.Set_Appserver("localhost", server.Port);

			Assert.Equal("BuscarFechaServidor: no hay sesion iniciada", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
		}

		[Fact]
		public void SignIn_HandsBackServerResultDataAndErrorText()
		{
			IKRlEdnfo client = new KRlEdnfo();
			object data;
			string error;

			client.Set_Appserver("localhost", server.Port);
			Assert.Equal(1, client.ProgramLogin(new object[] { "", "clave" }, out data, out error));
			Assert.Equal("Usuario no valido", error);
			Assert.Equal(0, client.ProgramLogin(new object[] { "admin", "clave" }, out data, out error));
			Assert.Equal(new object[] { "admin", "clave" }, data);
			Assert.Equal("", error);
		}
	}
}
