/*
 * Runs a fixed sequence of calls against a KNmRPCCo, as a COM caller would. It points the object
 * at the host and port given on the command line and logs in with the given user. It then picks
 * company "01", writes a packet for "customers" and reads it back. Finally it runs a statement and
 * a Generic call, printing each result.
 */
namespace Example
{
    using KNmRPCCoBD;
    using System;

    /// <summary>
    /// Does what a COM caller does: Example.exe HOST PORT USER.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            KNmRPCCo rpc = new KNmRPCCo();
            rpc.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int ret = rpc.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + ret + " " + string.Join(", ", (object[])dataOut) + " " + error);

            rpc.AsignaEmpresa(new object[] { "01" });
            Console.WriteLine("BuscarFechaServidor: " + rpc.BuscarFechaServidor());

            int errorCount;
            int recsOut;
            object ownerData = null;
            // Params goes as DBNull, which the tests show comes back as an empty string, just as a
            // number would.
            object parameters = DBNull.Value;
            rpc.AS_ApplyUpdates("customers", new byte[] { 1, 2, 3 }, 0, out errorCount, ref ownerData);
            object packet = rpc.AS_GetRecords("customers", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + BitConverter.ToString((byte[])packet) + ", " + recsOut + " record(s)");

            ret = rpc.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + ret + " " + string.Join(", ", (object[])dataOut));

            ret = rpc.Generic(new object[] { "a", 2 }, out dataOut);
            Console.WriteLine("Generic: " + ret + " " + string.Join(", ", (object[])dataOut));

            rpc.Dispose();
        }
    }
}
