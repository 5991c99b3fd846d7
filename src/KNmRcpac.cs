/*
 * Exposes a WCF session service to COM clients. Each public method forwards its arguments through
 * the proxy in com, turning COM object arguments into the object[] the contract expects and WCF
 * failures into COMException. Set_Appserver must run first to create the proxy, and ProgramLogin
 * records its input in g_data_in. Several methods, on a communication error and in some cases also
 * on a timeout, call InicializaServer and then repeat their call once. InicializaServer rebuilds
 * the proxy from g_host and g_port and replays the login with g_data_in. Dispose closes the
 * current channel, or aborts it if it has faulted.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmRcpacBD
{
    /// <summary>
    /// AutoDual gives COM clients a class interface covering all public members, and the ProgId
    /// lets late-bound callers create the class by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B033C825-8C05-44C6-9B44-4D20E4635F66")]
    [ProgId("KNmRcpacBD.KNmRcpac")]
    public class KNmRcpac : IRemoteDataService, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced on every Set_Appserver and on every reconnect. The earlier channel is aborted
        /// first, since it is often faulted and Close would throw.
        /// </summary>
        ServiceReference.IKNmRcpacWCF com;
        /// <summary>
        /// Login input from the most recent ProgramLogin call, replayed by InicializaServer on
        /// reconnect; it stays null until the first login.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the outputs of a replayed login. Only g_Txterror is read afterwards, as the
        /// text of the COMException that InicializaServer throws.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Kept with g_port so InicializaServer can rebuild the channel with the same arguments
        /// Set_Appserver received.
        /// </summary>
        string g_host;
        string g_port;
        /// <summary>
        /// Fixed inactivity text sent to the COM caller instead of the exception message. It is
        /// used for timeouts in the methods that do not retry on them, and for communication errors
        /// in Generic through AsignaEmpresa.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM activation uses this public parameterless constructor. It leaves com null, so
        /// Set_Appserver has to be called before any service method.
        /// </summary>
        public KNmRcpac()
        {
        }
      
       
        /// <summary>
        /// Reconnect step shared by the retrying methods: rebuild the proxy with the stored host
        /// and port, then log in again with the stored input before the caller repeats its own
        /// call.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // ProgramLogin returns 0 rather than throwing on communication or timeout failures, so
            // only a server result of 1 makes this reconnect throw.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the host (valueA) and port (valueB) before creating the channel, so a later
        /// reconnect builds against the same target.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // Host and port go to ServiceWrapper unchanged. Its Channel proxy is what every method
            // calls and what Dispose later casts to IClientChannel.
            com = new ServiceWrapper<ServiceReference.IKNmRcpacWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls the service once, and on a CommunicationException or TimeoutException reconnects
        /// and calls again with the same arguments. ErrorCount and OwnerData come from whichever
        /// call completed.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Catch order matters: FaultException derives from CommunicationException, so its
            // clause must stay above the reconnect clause, or service faults would trigger a
            // reconnect instead of reaching the caller.
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    // A null result becomes DBNull.Value, which COM interop hands to the caller as
                    // a null VARIANT rather than an empty one.
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                // An exception raised by the reconnect or the retry leaves the method as it is,
                // because sibling catch clauses do not handle exceptions thrown inside another
                // catch.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (Exception exp)
            {
                // The exception type's full name is prefixed so the COM caller can tell failure
                // kinds apart from the text alone.
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalizes the arguments because the contract needs a string and an object[]. A null
            // CommandText becomes "". For Params, DBNull becomes "", an object[] passes through,
            // and any other value is wrapped. For example, Params = 42 gives {42}, and DBNull
            // gives {""}.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)//En caso de no mandar parametros , se manda vacio
            {
                Params = "";
            }

            object[] p_aDataIN;
            if (Params is object[] && !(Params is System.DBNull))//en caso de mandar una matriz de parametros
            {
                p_aDataIN = (object[])Params;
            }
            else
            {
                p_aDataIN = new object[1];
                p_aDataIN[0] = Params;
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_aDataIN, ref OwnerData);
                // Params is reset to "" on return, so the caller gets back an empty string rather
                // than the array sent to the service.
                Params = "";
                return result;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                // Same reconnect-and-retry-once path as AS_ApplyUpdates; the timeout clause below
                // takes it too.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_aDataIN, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_aDataIN, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {

            // Any Data other than DBNull must be an object[]. This cast sits before the try, so a
            // mismatch surfaces as InvalidCastException, not COMException.
            object[] p_aDataIN;
            if (!(Data is System.DBNull))//en caso de mandar una matriz de parametros
            {
                p_aDataIN = (object[])Data;
            }
            else
            {
                p_aDataIN = new object[1];
                p_aDataIN[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, p_aDataIN);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                // Only communication errors reconnect here. A timeout is reported with the
                // inactivity text instead of being retried.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p_aDataIN);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Follows the same mapping as AS_DataRequest: reconnect and retry once on a communication
        /// error, inactivity text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Same mapping as AS_GetProviderNames; OwnerData is passed by ref to both the first call
        /// and the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Same mapping as AS_GetParams, with Row and RequestType forwarded unchanged.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Unlike the AS_ methods above, this one never reconnects. A CommunicationException
        /// reaches the caller with its own message rather than the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // g_data_in is stored before the cast and the call, so a later reconnect replays
                // this input even if this attempt fails.
                g_data_in = p_data_in;
                // A non-array p_data_in fails this cast inside the try and reaches the last
                // clause, becoming a COMException with only the message.
                object[] p_aParam_in = (object[])p_data_in;

                object[] pDataOUT;
                int result = com.ProgramLogin(p_aParam_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return result;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException exp)
            {
                // On communication or timeout failures the method returns 0 with a boxed 0 in
                // p_data_out and the exception text in p_txtError, instead of throwing.
                p_data_out = 0;
                p_txtError = exp.Message;
                return 0;
            }
            catch (TimeoutException exp)
            {
                p_data_out = 0;
                p_txtError = exp.Message;
                return 0;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_aDataIN;
            // DBNull is sent as {""}. Any other value must be an object[], and because this cast
            // is outside the try, a mismatch escapes as InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                p_aDataIN = new object[1];
                p_aDataIN[0] = "";
            }
            else
            {
                p_aDataIN = (object[])pDataIN;
            }
            try
            {
                object[] p_aDataOUT;
                int result = com.Generic(p_aDataIN, out p_aDataOUT);
                pDataOUT = p_aDataOUT;
                return result;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException exp)
            {
                // Generic never reconnects; communication errors and timeouts both produce the
                // type name followed by the inactivity text.
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// This method and the wrappers after it up to AsignaEmpresa share one mapping. Faults pass
        /// their message. Communication errors and timeouts become the type name, two spaces and
        /// the inactivity text. Anything else becomes the type name, two spaces and its own
        /// message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]. The cast is inside the try, so a mismatch
                // reaches the COM caller as a COMException naming InvalidCastException.
                object[] pDatIn = (object[])pArrPrograma;
                object[] pDatOUT;
                com.BuscarPathProgramaArreglo(pDatIn, pStParams, pStTipUsua, pStCodUsua, out pDatOUT);
                pDataOUT = pDatOUT;
            }

            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The cast to object[] is inside the try, so a non-array argument becomes a
                // COMException with the InvalidCastException type name.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same cast-inside-try rule as GenerarRMT; nothing comes back from the service
                // call.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException fault)
            {
                throw new COMException(fault.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once on both communication errors and timeouts. The retry casts
        /// pDataIN again, and pDataOUT and pStError take the values from the second call.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDatIn = (object[])pDataIN;
                object[] pDatOUT;
                int result = com.EjecutarSQL(pDatIn, out pDatOUT, out pStError);
                pDataOUT = pDatOUT;
                return result;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pDatIn = (object[])pDataIN;
                object[] pDatOUT;
                int result = com.EjecutarSQL(pDatIn, out pDatOUT, out pStError);
                pDataOUT = pDatOUT;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDatIn = (object[])pDataIN;
                object[] pDatOUT;
                int result = com.EjecutarSQL(pDatIn, out pDatOUT, out pStError);
                pDataOUT = pDatOUT;
                return result;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }

        }
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise Close ends the session normally.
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
