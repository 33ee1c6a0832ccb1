/*
 * Declares the COM-visible interface, with a fixed GUID, through which COM clients reach the
 * application server: Set_Appserver, then ProgramLogin, a general Generic call, a server date
 * lookup and operations that exchange values packed as object arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KRlEdnfoBD
{
	[ComVisible(true)]
	[Guid("67F78466-F4FA-438E-911D-0D6AED3C219E")]
	public interface IKRlEdnfo
	{
		void Set_Appserver(string valueA, string valueB);
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
		int DiviPol(object pDataIn, out object pDataOut, out string pStError);
	}
}
