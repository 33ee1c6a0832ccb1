/*
 * Runs KRlEdnfo against one AppServer process that the whole class shares through the
 * AppServerProcess fixture, calling it both directly and as Midas.IAppServer. Most tests take a
 * signed-in client from server.SignedIn, make one call and compare the result with what they sent,
 * since the server echoes its inputs. Others leave the client unsigned to see a server fault
 * arrive as a COMException, check how DBNull, null and scalar arguments are reshaped, or restart
 * the server mid-session to test reconnection.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KRlEdnfoBD.Tests
{
	/// <summary>
	/// One short test a job, and the rules and error paths they rest on, through KRlEdnfo as the COM
	/// client calls it (IKRlEdnfo and Midas.IAppServer). The stand-in hands back what it is sent.
	/// </summary>
	public class JobTests : IClassFixture<AppServerProcess>
	{
		/// <summary>
		/// Shared by every test, so Restart drops the session of whichever client is connected at
		/// that moment.
		/// </summary>
		private readonly AppServerProcess server;

		public JobTests(AppServerProcess server)
		{
			this.server = server;
		}

		[Fact]
		public void Connect_OpensSessionChannelToTheServer()
		{
			using (var client = new KRlEdnfo()) {
				client.Set_Appserver("localhost", server.Port);
				// Set_Appserver reaches the server but does not sign in, so the server's session
				// check faults and its text, the operation name plus "no hay sesion iniciada",
				// becomes the COMException message.
				Assert.Equal("BuscarFechaServidor: no hay sesion iniciada", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
			}
		}

		[Fact]
		public void SignIn_HandsBackServerResultDataAndErrorText()
		{
			object data;
			string error;

			using (var client = new KRlEdnfo()) {
				client.Set_Appserver("localhost", server.Port);
				// An empty user name makes the server return 1 with its error text; the same
				// client can then sign in, and data echoes the login array.
				Assert.Equal(1, client.ProgramLogin(new object[] { "", "clave" }, out data, out error));
				Assert.Equal("Usuario no valido", error);
				Assert.Equal(0, client.ProgramLogin(new object[] { "admin", "clave" }, out data, out error));
				Assert.Equal(new object[] { "admin", "clave" }, data);
				Assert.Equal("", error);
			}
		}

		[Fact]
		public void ReadProviderData_HandsBackWhatTheServerReturns()
		{
			object owner = "dueño", parameters = new object[] { "p", 1 };
			int recsOut;

			using (var client = server.SignedIn()) {
				IAppServer provider = client;

				Assert.Equal(new object[] { "Clientes", owner }, provider.AS_GetParams("Clientes", ref owner));
				// The server echoes its arguments in declaration order (provider, Count, Options,
				// CommandText, Params, OwnerData) and sets RecsOut to Count, here 5.
				Assert.Equal(new object[] { "Clientes", 5, 2, "SELECT", new object[] { "p", 1 }, owner },
					provider.AS_GetRecords("Clientes", 5, out recsOut, 2, "SELECT", ref parameters, ref owner));
				Assert.Equal(5, recsOut);
				Assert.Equal(new object[] { "Pedidos", "fila", 3, owner }, provider.AS_RowRequest("Pedidos", "fila", 3, ref owner));
				Assert.Equal(new object[] { "Pedidos", new object[] { "d", 4 } }, provider.AS_DataRequest("Pedidos", new object[] { "d", 4 }));
				// Names are kept per session in first-use order without duplicates: Clientes from
				// the first two calls, Pedidos from the next two.
				Assert.Equal("Clientes,Pedidos", provider.AS_GetProviderNames());
			}
		}

		[Fact]
		public void WriteProviderData_AppliesUpdatesAndExecutes()
		{
			object owner = null, parameters = "x";
			int errorCount;

			using (var client = server.SignedIn()) {
				IAppServer provider = client;

				// The server returns null here, so expecting DBNull.Value checks that the client
				// turns a null result into DBNull for the COM caller.
				Assert.Equal(DBNull.Value, provider.AS_ApplyUpdates("Clientes", new object[] { "delta" }, 0, out errorCount, ref owner));
				Assert.Equal(0, errorCount);
				provider.AS_Execute("Pedidos", "DELETE", ref parameters, ref owner);
				Assert.Equal("Clientes,Pedidos", provider.AS_GetProviderNames());
			}
		}

		[Fact]
		public void Generic_HandsBackResultAndData()
		{
			object data;

			using (var client = server.SignedIn()) {
				// The server returns the array's length, 2, and echoes the array as data.
				Assert.Equal(2, client.Generic(new object[] { "a", 7 }, out data));
				Assert.Equal(new object[] { "a", 7 }, data);
			}
		}

		[Fact]
		public void BuscarFechaServidor_ReturnsServerClock()
		{
			using (var client = server.SignedIn()) {
				// The server answers with its own DateTime.Now on the same machine, so a
				// one-minute window on either side absorbs the call's delay.
				Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			}
		}

		[Fact]
		public void ActualizarSalidas_Succeeds()
		{
			using (var client = server.SignedIn()) {
				client.ActualizarSalidas("PRG01");
			}
		}

		[Fact]
		public void BuscarPathProgramaArreglo_HandsBackServerData()
		{
			object data;

			using (var client = server.SignedIn()) {
				client.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "params", "T", "U1", out data);
				Assert.Equal(new object[] { new object[] { "PRG01" }, "params", "T", "U1" }, data);
			}
		}

		[Fact]
		public void GenerarRMT_ReturnsServerResult()
		{
			using (var client = server.SignedIn()) {
				Assert.Equal(3, client.GenerarRMT(new object[] { "E1", 2026, 12 }));
			}
		}

		[Fact]
		public void AsignaEmpresa_Succeeds()
		{
			using (var client = server.SignedIn()) {
				client.AsignaEmpresa(new object[] { "E1" });
			}
		}

		[Fact]
		public void EjecutarSQL_HandsBackResultDataAndError()
		{
			object data;
			string error;

			using (var client = server.SignedIn()) {
				Assert.Equal(2, client.EjecutarSQL(new object[] { "SELECT 1", 9 }, out data, out error));
				Assert.Equal(new object[] { "SELECT 1", 9 }, data);
				Assert.Equal("", error);
			}
		}

		[Fact]
		public void DiviPol_HandsBackResultDataAndError()
		{
			object data;
			string error;

			using (var client = server.SignedIn()) {
				Assert.Equal(1, client.DiviPol(new object[] { "11001" }, out data, out error));
				Assert.Equal(new object[] { "11001" }, data);
				Assert.Equal("", error);
			}
		}

		[Fact]
		public void NotSignedIn_ServerFaultReachesClientAsCOMException()
		{
			object parameters = "", owner = null;

			using (var client = new KRlEdnfo()) {
				client.Set_Appserver("localhost", server.Port);
				// Each call, void ones included, faults the same way while the session holds no
				// login.
				Assert.Equal("ActualizarSalidas: no hay sesion iniciada", Assert.Throws<COMException>(() => client.ActualizarSalidas("PRG01")).Message);
				Assert.Equal("AsignaEmpresa: no hay sesion iniciada", Assert.Throws<COMException>(() => client.AsignaEmpresa(new object[] { "E1" })).Message);
				Assert.Equal("AS_Execute: no hay sesion iniciada", Assert.Throws<COMException>(() => client.AS_Execute("P", "", ref parameters, ref owner)).Message);
			}
		}

		[Fact]
		public void GetRecords_SendsNullTextAsEmptyWrapsParamsAndResetsThem()
		{
			object owner = null;
			int recsOut;

			using (var client = server.SignedIn()) {
				IAppServer provider = client;

				// Three cases: DBNull goes out as {""}, the scalar 5 as {5}, and an array
				// unchanged; in each the null CommandText arrives as "" and parameters comes back
				// as "".
				foreach (var sent in new[] { new { Params = (object)DBNull.Value, Arrives = new object[] { "" } },
					new { Params = (object)5, Arrives = new object[] { 5 } }, new { Params = (object)new object[] { 1, "b" }, Arrives = new object[] { 1, "b" } } }) {
					object parameters = sent.Params;
					var echo = (object[])provider.AS_GetRecords("P", 1, out recsOut, 0, null, ref parameters, ref owner);

					Assert.Equal("", echo[3]);
					Assert.Equal(sent.Arrives, echo[4]);
					Assert.Equal("", parameters);
				}
			}
		}

		[Fact]
		public void DataRequestAndGeneric_SendDBNullAsOneEmptyString()
		{
			object data;

			using (var client = server.SignedIn()) {
				IAppServer provider = client;

				// DBNull data reaches the server as a one-element array holding "", both for
				// AS_DataRequest and for Generic, whose echo returns it as data.
				Assert.Equal(new object[] { "P", new object[] { "" } }, provider.AS_DataRequest("P", DBNull.Value));
				client.Generic(DBNull.Value, out data);
				Assert.Equal(new object[] { "" }, data);
			}
		}

		[Fact]
		public void Dispose_ClosesChannel()
		{
			var client = server.SignedIn();

			client.Dispose();
			// Once disposed, the client no longer reaches the server and the call fails as a
			// COMException.
			Assert.Throws<COMException>(() => client.BuscarFechaServidor());
		}

		// Lost connection: each test signs in, then kills and restarts the stand-in.
		[Fact]
		public void Reconnect_RetryingCallSignsInAgainAndSucceeds()
		{
			object data;
			string error;

			using (var client = server.SignedIn()) {
				// Restart drops the session, yet EjecutarSQL returns 2 with its data echoed, so
				// the client signed in again with the stored login and repeated the call.
				server.Restart();
				Assert.Equal(2, client.EjecutarSQL(new object[] { "SELECT 1", 9 }, out data, out error));
				Assert.Equal(new object[] { "SELECT 1", 9 }, data);
			}
		}

		[Fact]
		public void Reconnect_RefusedStoredLoginThrowsServerText()
		{
			object data;
			string error;

			using (var client = new KRlEdnfo()) {
				client.Set_Appserver("localhost", server.Port);
				// This login is refused with result 1, yet after the restart the client replays it
				// and the refusal text "Usuario no valido" becomes the exception message.
				client.ProgramLogin(new object[] { "", "clave" }, out data, out error);
				server.Restart();
				Assert.Equal("Usuario no valido", Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "x" }, out data, out error)).Message);
			}
		}

		[Fact]
		public void LostConnection_GenericThrowsIdleTimeMessage()
		{
			object data;

			using (var client = server.SignedIn()) {
				server.Restart();
				// On a lost connection Generic throws rather than succeeding as EjecutarSQL does,
				// with the idle-time text at the end of the message.
				Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente",
					Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out data)).Message);
			}
		}

		[Fact]
		public void LostConnection_ProgramLoginReturnsOneWithMessage()
		{
			object data;
			string error;

			using (var client = server.SignedIn()) {
				server.Restart();
				// After the lost connection ProgramLogin does not throw; it returns 1, sets data
				// to 0 and gives a non-empty error.
				Assert.Equal(1, client.ProgramLogin(new object[] { "admin", "clave" }, out data, out error));
				Assert.Equal(0, data);
				Assert.NotEmpty(error);
			}
		}
	}
}
