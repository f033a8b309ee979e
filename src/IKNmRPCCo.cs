/*
 * COM-visible contract, under a fixed GUID, for the client object: setting the server host and
 * port, logging in, and program-specific calls that pass object arrays, strings and dates to and
 * from the server.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRPCCoBD
{
    [ComVisible(true), Guid("DB422B88-2267-414B-B6B5-5C57D6F8589B")]
    public interface IKNmRPCCo
    {
        void Set_Appserver(string host, string port);

        
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma,string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
