// Does the COM client's part: Example.exe HOST PORT USER PASSWORD
using System;
using KRlEdnfoBD;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var client = new KRlEdnfo();
			// parameters starts as DBNull.Value and goes by ref, so the call can hand a new value
			// back in it.
			object data, ownerData = null, parameters = DBNull.Value;
			string error;
			int recsOut;

			client.Set_Appserver(args[0], args[1]);
			int result = client.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
			Console.WriteLine("ProgramLogin: " + result + " " + error);
			// Any nonzero result leaves the session without a login, so the calls below are
			// skipped and only Dispose runs.
			if (result == 0) {
				Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
				var records = (object[])client.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
				Console.WriteLine("AS_GetRecords: " + string.Join(" | ", Array.ConvertAll(records, Show)));
			}
			client.Dispose();
		}

		private static string Show(object value)
		{
			var array = value as object[];
			// Nested object[] values print recursively in braces, e.g. {1, {2, 3}}; anything else
			// goes through string concatenation, so null prints as an empty string.
			return array != null ? "{" + string.Join(", ", Array.ConvertAll(array, Show)) + "}" : "" + value;
		}
	}
}
