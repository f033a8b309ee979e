/*
 * Forwards COM calls to a WCF channel typed as IKNmRPCCoWCF, and turns WCF failures into
 * COMException so COM callers get an error. Set_Appserver creates the channel and keeps host and
 * port. ProgramLogin keeps its input so that InicializaServer can rebuild the channel and log in
 * again with the same data. Some methods react to a lost connection, and some to a timeout, by
 * calling InicializaServer and repeating the call once; the others only report the failure.
 * Set_Appserver must run before any other call, and ProgramLogin before any reconnection, for the
 * stored state to be filled in.
 */
using KactusDiscovery;

namespace KNmRPCCoBD
{
    using KNmRPCCoBD.ServiceReference;
    using Midas;
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    /// <summary>
    /// AutoDual exposes every public member through a dual class interface, so both early-bound and
    /// ProgId-based late-bound COM clients can call it; IAppServer supplies the AS_ provider
    /// methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ProgId("KNmRPCCoBD.KNmRPCCo"), Guid("F3109297-13D2-4930-AFAC-6F1A77773003")]
    public class KNmRPCCo : IKNmRPCCo, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy to the server; it stays null until Set_Appserver and is replaced on each
        /// call to it.
        /// </summary>
        private IKNmRPCCoWCF com = null;

        /// <summary>
        /// Appended after the exception type name when a timeout or lost connection is reported; it
        /// asks the user to log in again after inactivity.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login state reused by InicializaServer: the input comes from ProgramLogin, and the
        /// output and error text are overwritten on each reconnection.
        /// </summary>
        private object g_data_in = null;        //Login
        private object g_data_out = null;       //Login
        private string g_Txterror;              //Login
        /// <summary>
        /// Host and port from the last Set_Appserver, used again when reconnecting.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Leaves com null; until Set_Appserver runs, each forwarding call fails with a
        /// NullReferenceException that the catch-all blocks wrap as a COMException.
        /// </summary>
        public KNmRPCCo()
        {
        }

        /// <summary>
        /// Reconnects and repeats once on both a lost connection and a timeout. A null result from
        /// the server is returned as DBNull.Value, so the COM caller gets a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay first;
            // otherwise a server-side fault would trigger a reconnection instead of being
            // reported.
            try
            {
                object ret = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ((ret == null) ? DBNull.Value : ret);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // The repeated call runs inside the catch block, so an exception from it reaches
                // the caller as the channel throws it, without the COMException wrapping.
                InicializaServer();
                object ret = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ((ret == null) ? DBNull.Value : ret);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ((ret == null) ? DBNull.Value : ret);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// The contract takes object[], so a DBNull from COM becomes a one-element array holding an
        /// empty string. Any other value must already be an array; the cast runs before the try, so
        /// an InvalidCastException reaches the caller directly.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arr;
            if (!(Data is DBNull))
            {
                arr = (object[])Data;
            }
            else
            {
                arr = new object[1];
                arr[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, arr);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported as the type name
                // followed directly by Message, with no separator.
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, arr);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Reconnects and repeats once on a lost connection; a timeout is reported, not retried.
        /// OwnerData goes both ways through the ref parameter.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Same handling as AS_GetParams: a reconnection only for a lost connection.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Normalizes COM input for the contract: a null CommandText becomes an empty string, and
        /// Params always reaches the server as object[]. For example, DBNull becomes "" and then
        /// {""}, a scalar 5 becomes {5}, and an array is passed as it is. Both a lost connection
        /// and a timeout lead to one reconnection and a repeated call.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] PARAMS;
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            if ((Params is object[]) && !(Params is DBNull))
            {
                PARAMS = (object[])Params;
            }
            else
            {
                PARAMS = new object[1];
                PARAMS[0] = Params;
            }
            try
            {
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                // After the call the caller's Params is set to "", so any values the server
                // returns in PARAMS are not copied back to COM.
                Params = "";
                return ret;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAMS, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Reconnects and repeats once on a lost connection only; a timeout is reported with
        /// Message.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// No reconnection at all: a lost connection is reported with its own message, and a
        /// timeout with the type name and Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }

        }

        /// <summary>
        /// No reconnection. A lost connection, a timeout or any other error is reported as the type
        /// name, two spaces, and then either Message or the original text.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then repeats the stored login so the
        /// new session is authenticated before the failed call is repeated.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host,g_port);
            // A result of 1, a refused login or a connection loss or timeout, is treated as a
            // failed login and its error text is raised as a COM error.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// The cast is inside the try, so a value that is not an array is reported as a
        /// COMException naming InvalidCastException. No reconnection is attempted.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] IN = (object[])pDataIN;
                this.com.AsignaEmpresa(IN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// The server's output array is handed back through an object out parameter so COM receives
        /// it as a variant. No reconnection is attempted.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] IN = (object[])pArrPrograma;
                object[] pOUT;

                this.com.BuscarPathProgramaArreglo(IN,pStParams, pStTipUsua, pStCodUsua, out pOUT);
                pDataOUT = pOUT;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time; failures are only reported, never retried.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Reconnects and repeats once on both a lost connection and a timeout, casting the input
        /// again in each branch. pStError is filled by the server call, not by this method.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] IN = (object[])pDataIN;
                object[] OUT;
                int ret = this.com.EjecutarSQL(IN, out OUT, out pStError);

                pDataOUT = OUT;

                return ret;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object[] IN = (object[])pDataIN;
                object[] OUT;
                int ret = this.com.EjecutarSQL(IN, out OUT, out pStError);

                pDataOUT = OUT;

                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] IN = (object[])pDataIN;
                object[] OUT;
                int ret = this.com.EjecutarSQL(IN, out OUT, out pStError);

                pDataOUT = OUT;

                return ret;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Returns the server's integer result as it is; no reconnection is attempted.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] IN = (object[])pDataIN;

                return this.com.GenerarRMT(IN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes {""} as in AS_DataRequest. Unlike EjecutarSQL, a lost connection
        /// or timeout is reported and not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] IN;

            if (pDataIN is DBNull)
            {
                IN = new object[1];
                IN[0] = "";
            }
            else
            {
                IN = (object[])pDataIN;
            }
            try
            {

                object[] OUT;
                int ret = this.com.Generic(IN, out OUT);

                pDataOUT = OUT;

                return ret;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }

        }

        /// <summary>
        /// Stores the input before the call, so a refused login also replaces the data that later
        /// reconnections use. The server's integer is returned unchanged; InicializaServer treats 1
        /// as failure.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Kept as the raw object, not the cast array, so InicializaServer can pass it
                // straight back in.
                g_data_in = p_data_in;
                object[] IN = (object[])p_data_in;

                object[] OUT;
                int ret = this.com.ProgramLogin(IN, out OUT, out p_txtError);

                p_data_out = OUT;

                return ret;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Connection loss and timeout do not throw here: the output is set to 0 and the
                // message is returned with result 1, as for a refused login.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 1;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 1;
            }
            catch (Exception exception4)
            {
                // Unlike the other methods, only the message is kept here, without the exception
                // type name.
                throw new COMException(exception4.Message);
            }

        }

        /// <summary>
        /// Must be called before any other method. It can be called again to switch servers, which
        /// also replaces the channel that reconnections use.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The previous channel is aborted, as it may be faulted, before it is replaced.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // The new channel is taken from ServiceWrapper for the given host and port; no login
            // is done here, so ProgramLogin must follow.
            com = new ServiceWrapper<IKNmRPCCoWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel without clearing com. Closing a faulted WCF channel throws, so a
        /// faulted channel is aborted instead, and any other state is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
                                    
            }
        }
    }
}
