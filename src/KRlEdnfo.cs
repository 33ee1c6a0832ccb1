/*
 * Exposes a WCF service client to COM callers as an AutoDual class that also implements
 * Midas.IAppServer, forwarding each call to the IKRlEdnfoWCF channel held in com. Set_Appserver
 * must run first to create that channel, and ProgramLogin records its input so a later reconnect
 * can log in again with the same data. Service faults and unexpected errors are rethrown as
 * COMException. Several methods handle a lost connection, and some also a timeout, by calling
 * InicializaServer to rebuild the channel and log in again, then retrying the call once.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KRlEdnfoBD.ServiceReference;

namespace KRlEdnfoBD
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("345B50C1-F0DE-452D-B933-695F82204EA2")]
	[ProgId("KRlEdnfoBD.KRlEdnfo")]
	public class KRlEdnfo : IKRlEdnfo, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Service channel; it stays null until Set_Appserver runs, so a forwarding call made
		/// before then fails with a NullReferenceException that the general catch wraps in a
		/// COMException.
		/// </summary>
		private IKRlEdnfoWCF com = null;
		/// <summary>
		/// Last login input, kept so InicializaServer can repeat the login after a reconnect;
		/// g_data_out and g_txtError only receive that repeated login's outputs.
		/// </summary>
		private object g_data_in;
		private object g_data_out;
		private string g_txtError;
		/// <summary>
		/// Values passed to the last Set_Appserver, reused by InicializaServer to rebuild the
		/// channel.
		/// </summary>
		private string g_host;
		private string g_port;

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object o;

			try {
				o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				// A null result is returned as DBNull.Value, so the COM caller receives a Null
				// variant instead of an empty reference.
				if (o == null) {
					return DBNull.Value;
				} else {
					return o;
				}
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				// Reconnects, logs in again, then retries once. An exception from the retry is
				// raised inside this handler, so the later catch clauses never see it and it
				// reaches the caller unwrapped.
				InicializaServer();
				o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (o == null) {
					return DBNull.Value;
				} else {
					return o;
				}
			} catch (TimeoutException) {
				InicializaServer();
				o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (o == null) {
					return DBNull.Value;
				} else {
					return o;
				}
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// Null text and DBNull parameters become empty strings; a DBNull Params therefore
			// reaches the server as a one-element array holding "".
			if (CommandText == null) {
				CommandText = "";
			}

			if (Params is DBNull) {
				Params = "";
			}

			object[] arrParams;

			// The service takes object[], so a single non-array value is wrapped in a one-element
			// array.
			if (Params is object[]) {
				arrParams = (object[])Params;
			} else {
				arrParams = new object[1];
				arrParams[0] = Params;
			}

			object o;

			try {
				o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

				// The caller's Params is reset to an empty string, so any values the service
				// writes back into arrParams are not passed back.
				Params = "";

				return o;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				InicializaServer();

				o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

				Params = "";

				return o;
			} catch (TimeoutException) {
				InicializaServer();

				o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

				Params = "";

				return o;
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] arrData;

			// The cast runs before the try block, so a Data value that is neither DBNull nor
			// object[] throws InvalidCastException unwrapped.
			if (!(Data is DBNull)) {
				arrData = (object[])Data;
			} else {
				arrData = new object[1];
				arrData[0] = "";
			}

			try {
				return com.AS_DataRequest(ProviderName, arrData);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_DataRequest(ProviderName, arrData);
			} catch (TimeoutException e) {
				// Timeouts are not retried here. The message is the exception type name followed
				// directly by the fixed Message text, not the exception's own text.
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetProviderNames()
		{
			try {
				return com.AS_GetProviderNames();
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_GetProviderNames();
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try {
				return com.AS_GetParams(ProviderName, ref OwnerData);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try {
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try {
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Returns 1 on failure, as InicializaServer treats it. A lost connection or timeout is not
		/// thrown; it returns 1 with the message in p_txtError and p_data_out set to 0.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try {
				// Stored before the call, so InicializaServer replays this input even when the
				// login itself fails.
				g_data_in = p_data_in;
				object[] arrDataOut;
				int res;

				// p_data_in must be an object[]; any other value throws InvalidCastException,
				// which the last catch turns into a COMException.
				res = com.ProgramLogin((object[])p_data_in, out arrDataOut, out p_txtError);

				p_data_out = arrDataOut;

				return res;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				p_data_out = 0;
				p_txtError = e.Message;

				return 1;
			} catch (TimeoutException e) {
				p_data_out = 0;
				p_txtError = e.Message;

				return 1;
			} catch (Exception e) {
				throw new COMException(e.Message);
			}
		}

		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] arrParams;

			// DBNull input becomes a one-element array holding "". The cast for other values sits
			// outside the try, so a non-array input throws InvalidCastException unwrapped.
			if (pDataIN is DBNull) {
				arrParams = new object[1];
				arrParams[0] = "";
			} else {
				arrParams = (object[])pDataIN;
			}

			try {
				object[] arrDataOut;
				int res;

				res = com.Generic(arrParams, out arrDataOut);

				pDataOUT = arrDataOut;

				return res;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public DateTime BuscarFechaServidor()
		{
			try {
				return com.BuscarFechaServidor();
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				// From here on, the type name and the fixed Message are joined by two spaces.
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try {
				com.ActualizarSalidas(pStCodProg);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try {
				object[] arrDataOut;

				com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out arrDataOut);
				
				pDataOUT = arrDataOut;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try {
				return com.GenerarRMT((object[])pDataIN);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try {
				com.AsignaEmpresa((object[])pDataIN);
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			object[] arrData;
			int result;

			try {
				arrData = (object[])pDataIN;
				// arrData is reused for the output, so each retry casts pDataIN again rather than
				// sending the previous result.
				result = com.EjecutarSQL(arrData, out arrData, out pStError);

				pDataOUT = arrData;

				return result;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException) {
				// A lost connection or timeout sends the same SQL request a second time once the
				// login has been repeated.
				InicializaServer();

				arrData = (object[])pDataIN;
				result = com.EjecutarSQL(arrData, out arrData, out pStError);

				pDataOUT = arrData;

				return result;
			} catch (TimeoutException) {
				InicializaServer();

				arrData = (object[])pDataIN;
				result = com.EjecutarSQL(arrData, out arrData, out pStError);

				pDataOUT = arrData;

				return result;
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public int DiviPol(object pDataIn, out object pDataOut, out string pStError)
		{
			try {
				object[] arrDataOut;
				int result;

				// A pDataIn that is not an object[] fails the cast inside the try and is reported
				// through the general handler.
				result = com.DiviPol((object[])pDataIn, out arrDataOut, out pStError);

				pDataOut = arrDataOut;

				return result;
			} catch (FaultException e) {
				throw new COMException(e.Message);
			} catch (CommunicationException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (TimeoutException e) {
				throw new COMException(e.GetType().FullName + "  " + Message);
			} catch (Exception e) {
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Fixed Spanish text saying inactivity time was exceeded and asking the user to log in
		/// again. Several handlers send it in place of the caught exception's own message.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Rebuilds the channel from the saved values and repeats the saved login. A result of 1,
		/// which ProgramLogin also returns on connection loss or timeout, is raised as a
		/// COMException carrying the login error text. If ProgramLogin was never called, g_data_in
		/// is null and the cast passes a null array to the service.
		/// </summary>
		private void InicializaServer()
		{

			Set_Appserver(g_host, g_port);

			if (ProgramLogin(g_data_in, out g_data_out, out g_txtError) == 1) {
				throw new COMException(g_txtError);
			}
		}

		/// <summary>
		/// COM creation needs this public parameterless constructor; no channel exists until
		/// Set_Appserver is called.
		/// </summary>
		public KRlEdnfo()
		{
		}

		public void Set_Appserver(string valueA, string valueB)
		{
			g_host = valueA;
			g_port = valueB;

			// The old channel is aborted before it is replaced; Abort, unlike Close, does not
			// throw when the channel is faulted.
			if (com != null) {
				((IClientChannel)com).Abort();
			}

			com = new ServiceWrapper<IKRlEdnfoWCF>(valueA, valueB).Channel;
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		public void Dispose()
		{
			if (com != null) {
				// Closing a faulted channel throws, so a faulted channel is aborted instead.
				if (((IClientChannel)com).State == CommunicationState.Faulted) {
					((IClientChannel)com).Abort();
				} else {
					((ICommunicationObject)com).Close();
				}
			}
		}
	}
}
