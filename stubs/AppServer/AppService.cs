// Stands in for the application server behind IKNmRPCCoWCF. Its providers and database are not
// rebuilt: each answer is computed from what the call received.
namespace AppServer
{
    using KNmRPCCoBD.ServiceReference;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.ServiceModel;

    // Mono hands a FaultException's message on to the caller only with exception details.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : IKNmRPCCoWCF
    {
        /// <summary>
        /// The packet of each provider, shared by all sessions.
        /// </summary>
        private static ConcurrentDictionary<string, object> packets = new ConcurrentDictionary<string, object>();

        private string user;
        private object company;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = 1;
            return Packet(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return string.Join("/", Data);
        }

        public object AS_GetProviderNames()
        {
            return string.Join(";", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Packet(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = Convert.ToString(pDataIN[0]);
            if (login == "")
            {
                pDataOUT = null;
                pStError = "The user is missing";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("The program code is empty");
            }
            Console.WriteLine(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            // There is no database behind the stand-in: the statement is handed back, not run.
            pDataOUT = new object[] { user, company, pDataIN[0] };
            pStError = "";
            return pDataIN.Length;
        }

        private static object Packet(string ProviderName)
        {
            object packet;
            if (!packets.TryGetValue(ProviderName, out packet))
            {
                throw new FaultException("The provider " + ProviderName + " holds no packet");
            }
            return packet;
        }
    }
}
