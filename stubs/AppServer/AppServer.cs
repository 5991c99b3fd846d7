// Stand-in for the application server that KNmRcpac's channel talks to. The real one is a whole
// business server and can't be had; this one keeps each provider's rows in memory for all
// sessions and answers every call from what the call sent.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KNmRcpacBD.ServiceReference;

namespace Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmRcpacWCF
    {
        static Dictionary<string, List<object>> rows = new Dictionary<string, List<object>>();
        static Dictionary<string, object[]> lastParams = new Dictionary<string, object[]>();
        /// <summary>
        /// Set by a successful ProgramLogin; every other operation of the session needs it.
        /// </summary>
        string user;
        string company;

        /// <summary>
        /// Hosts the contract at net.tcp://localhost:{port}/KNmRcpacWCF, one instance per session.
        /// </summary>
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmRcpacWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmRcpacWCF");
            KnownTypesBehavior.ApplyTo(endpoint.Contract);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/KNmRcpacWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        static string Show(object value)
        {
            object[] array = value as object[];
            if (array == null)
            {
                return value == null ? "null" : value.ToString();
            }
            return "{ " + string.Join(", ", Array.ConvertAll(array, Show)) + " }";
        }

        void Received(string operation, params object[] arguments)
        {
            Console.WriteLine(operation + " " + string.Join(" ", Array.ConvertAll(arguments, Show)));
            if (user == null)
            {
                throw new FaultException("Log in first: ProgramLogin has not run on this session.");
            }
        }

        static List<object> RowsOf(string ProviderName)
        {
            if (!rows.ContainsKey(ProviderName))
            {
                rows[ProviderName] = new List<object>();
            }
            return rows[ProviderName];
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Console.WriteLine("ProgramLogin " + Show(name));
            pDataOUT = null;
            if (string.IsNullOrEmpty(name))
            {
                pStError = "Usuario no informado";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Received("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (rows)
            {
                RowsOf(ProviderName).AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Received("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (rows)
            {
                lastParams[ProviderName] = Params;
                OwnerData = CommandText;
                object[] result = RowsOf(ProviderName).ToArray();
                RecsOut = result.Length;
                return result;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Received("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            lock (rows)
            {
                return string.Join(",", rows.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Received("AS_GetParams", ProviderName, OwnerData);
            lock (rows)
            {
                return lastParams.ContainsKey(ProviderName) ? lastParams[ProviderName] : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Received("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Received("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            List<object> path = new List<object>(pArrPrograma);
            path.AddRange(new object[] { company, pStParams, pStTipUsua, pStCodUsua });
            pDataOUT = path.ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", pDataIN);
            company = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
