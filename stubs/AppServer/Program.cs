// Stand-in for the application server, which cannot be had here: a plain host of IKRlEdnfoWCF that
// only lets the library's code run. It hands back what it is sent and logs each call to the console.
// Under Mono its net.tcp host can stop taking connections when two sessions overlap (seen here), so it
// serves one client at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KRlEdnfoBD.ServiceReference;

namespace AppServer
{
	// Mono's WCF sends a FaultException thrown by an operation as an internal error unless exception
	// details are included in faults.
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServerStandIn : IKRlEdnfoWCF
	{
		private object[] login;
		private readonly List<string> providers = new List<string>();

		private void Call(string operation, params object[] args)
		{
			Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
			if (login == null) {
				throw new FaultException(operation + ": no hay sesion iniciada");
			}
		}

		private static string Show(object value)
		{
			var array = value as object[];
			return array != null ? "{" + string.Join(", ", array.Select(Show)) + "}" : "" + value;
		}

		private void Provider(string name)
		{
			if (!providers.Contains(name)) {
				providers.Add(name);
			}
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
			pDataOUT = pDataIN;
			if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string)) {
				pStError = "Usuario no valido";
				return 1;
			}
			login = pDataIN;
			pStError = "";
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			Provider(ProviderName);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			Provider(ProviderName);
			RecsOut = Count;
			return new object[] { ProviderName, Count, Options, CommandText, Params, OwnerData };
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Call("AS_DataRequest", ProviderName, Data);
			Provider(ProviderName);
			return new object[] { ProviderName, Data };
		}

		public object AS_GetProviderNames()
		{
			Call("AS_GetProviderNames");
			return string.Join(",", providers);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Call("AS_GetParams", ProviderName, OwnerData);
			Provider(ProviderName);
			return new object[] { ProviderName, OwnerData };
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
			Provider(ProviderName);
			return new object[] { ProviderName, Row, RequestType, OwnerData };
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
			Provider(ProviderName);
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Call("Generic", pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Call("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Call("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua };
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Call("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Call("AsignaEmpresa", pDataIN);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Call("EjecutarSQL", pDataIN);
			pDataOUT = pDataIN;
			pStError = "";
			return pDataIN.Length;
		}

		public int DiviPol(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Call("DiviPol", pDataIn);
			pDataOut = pDataIn;
			pStError = "";
			return pDataIn.Length;
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			var address = new Uri("net.tcp://localhost:" + args[0] + "/" + typeof(IKRlEdnfoWCF).Name);
			var host = new ServiceHost(typeof(AppServerStandIn));
			var endpoint = host.AddServiceEndpoint(typeof(IKRlEdnfoWCF), new NetTcpBinding(SecurityMode.None), address);

			KnownTypesSerializerBehavior.Apply(endpoint.Contract);
			host.Open();
			Console.WriteLine("Listening on " + address);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
