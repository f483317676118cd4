/*
 * Exposes a WCF service to COM clients, forwarding each public call over the channel held in com
 * and turning COM variants such as DBNull and untyped arrays into the object arrays the service
 * contract expects. Set_Appserver must run before any call to build the channel, and ProgramLogin
 * records its input so InicializaServer can rebuild the channel and log in again. Several methods
 * catch CommunicationException, reconnect through InicializaServer and retry the call once. Other
 * failures are rethrown as COMException, with timeouts and some channel failures reported as the
 * exception type name followed by the fixed text in Message.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;
using System.ServiceModel;

namespace KBipaprdBD
{
    using KBipaprdBD.ServiceReference;

    /// <summary>
    /// AutoDual, the ProgId and the Guid let COM clients create the class by name and call its
    /// members through both early and late binding.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("50FA6A2D-BEC1-4734-887C-F30F2902ADBD")]
    [ProgId("KBipaprdBD.KBipaprd")]
    public class KBipaprd : IKBipaprd, IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced by every Set_Appserver call, which also happens on each reconnect; the
        /// previous channel is aborted first.
        /// </summary>
        IKBipaprdWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, which InicializaServer replays when a call
        /// reconnects; it stays null until a login has been attempted.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the output and error text of a replayed login; g_Txterror becomes the
        /// COMException message when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Kept with g_port so a reconnect can rebuild the channel with the same server and
        /// port passed to Set_Appserver.
        /// </summary>
        string g_server;
        string g_port;
        /// <summary>
        /// Appended after the exception type name when a call times out or, in some methods, when
        /// the channel fails, so COM callers see the type followed by this text.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM activation by ProgId needs a public parameterless constructor; no channel exists
        /// until Set_Appserver is called.
        /// </summary>
        public KBipaprd()
        { 
        }

        /// <summary>
        /// Rebuilds the channel with the stored server and port, then replays the last login input
        /// on it, since the contract is session-based and the new channel opens a new session. Only
        /// a return value of 1 counts as failure; a login that hits a CommunicationException or
        /// TimeoutException returns 0, so reconnection continues and the caller's retry runs on the
        /// new channel.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_server, g_port);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string server, string port)
        {
            // Stored before the channel is built so InicializaServer can reuse them; they change
            // even if building the new channel throws.
            g_server = server;
            g_port = port;
            // The previous channel is aborted rather than closed, which does not wait on the
            // server and does not throw if that channel has faulted.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKBipaprdWCF>(server, port).Channel;
        }

        // IAppServer Members
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object a;
            // FaultException derives from CommunicationException, so its catch must stay first, or
            // service faults would trigger a reconnect and retry instead of being reported.
            try
            {
                a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives a null variant
                // rather than an empty reference.
                return (a == null) ? DBNull.Value : a;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and sends the delta once more; an exception from this retry is not
                // caught by the sibling clauses and leaves the method unwrapped.
                InicializaServer();
                a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (a == null) ? DBNull.Value : a;
            }
            catch (System.TimeoutException ex)
            {
                // The server may have applied the delta before the timeout, so it is not sent again.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Null text and DBNull parameters become empty strings before the call.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";

            // Params that is already an array is passed as is; any other value is wrapped, so
            // DBNull becomes {""} and 5 becomes {5}.
            object[] a = (Params is object[] && !(Params is DBNull)) ? (object[])Params : new object[] { Params };
            object b;
                        
            try
            {
                b = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                // Params is reset to an empty string after each successful call, so whatever the
                // service returns through the ref array is not handed back to the COM caller.
                Params = "";
                return b;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                b = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return b;
            }
            catch (System.TimeoutException)
            {
                // Unlike AS_ApplyUpdates and EjecutarSQL, a timeout here also reconnects and
                // repeats the fetch.
                InicializaServer();
                b = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return b;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Non-DBNull Data must be an object array, and DBNull is sent as {""}; the cast runs
            // before the try, so any other value surfaces as InvalidCastException rather than
            // COMException.
            object[] a = (!(Data is DBNull)) ? (object[])Data : new object[] { "" };

            try
            {
                return com.AS_DataRequest(ProviderName, a);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, a);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout is reported to the caller without a reconnect or retry.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so whatever the service writes into it reaches
                // the COM caller, on the retry path as well.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ calls, a channel failure here is reported as COMException
                // with no reconnect or retry.
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        // IKBipaprd Members
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so InicializaServer replays this input on
                // later reconnects even if this login fails.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                // The service fills the output array and the error text; its integer result is
                // returned unchanged, and InicializaServer reads 1 as a failed login.
                int s = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return s;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Channel failures and timeouts are not thrown: they return 0 with the exception
                // message as the error text and p_data_out set to 0.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull input is sent as {""}; anything else must be an object array, and this cast
            // sits outside the try.
            object[] a = (pDataIN is DBNull) ? new object[] { "" } : (object[])pDataIN;
            try
            {
                object[] b;
                int s = com.Generic(a, out b);
                pDataOUT = b;
                return s;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Channel failures are reported without reconnecting, as the exception type name
                // followed by the text in Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try {  
                return com.BuscarFechaServidor(); 
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, messages separate the exception type name from the text with two
                // spaces.
                throw new COMException(ex.GetType().FullName + "  "+  Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " +  Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  "+  ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try { 
                com.ActualizarSalidas(pStCodProg); 
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " +  Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " +  Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " +  ex.Message);
            }

        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // Casts in this and the following methods sit inside the try, so a non-array
                // argument becomes a COMException through the general clause.
                object[] a = (object[])pArrPrograma;
                object[] b;
                com.BuscarPathProgramaArreglo(a, pStParams, pStTipUsua, pStCodUsua, out b);
                pDataOUT = b;                
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] a = (object[])pDataIN;
                // Returns the service's integer unchanged; timeouts and channel failures are
                // reported, not retried.
                return com.GenerarRMT(a);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] a = (object[])pDataIN;
                com.AsignaEmpresa(a);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] a;
            object[] b;
            int s;
            try
            {
                a = (object[])pDataIN;
                s = com.EjecutarSQL(a, out b, out pStError);
                pDataOUT = b;
                return s;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) // Ex. de falla en canal de Comunicación
            {
                // Reconnects, replaying the stored login first, then casts the input again and
                // runs the statement once more on the new channel.
                InicializaServer();

                a = (object[])pDataIN;
                s = com.EjecutarSQL(a, out b, out pStError);
                pDataOUT = b;
                return s;
            }
            catch (System.TimeoutException ex) // No responde el servidor después del tiempo de espera
            {
                // The server may have run the statement before the timeout, so it is not run again.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws; a
                // channel in any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}
