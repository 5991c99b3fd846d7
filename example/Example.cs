// Plays the desktop application's part: creates KNmRcpac, as the host does through COM, and calls
// it through IRemoteDataService and Midas.IAppServer.
// Usage: Example.exe HOST PORT USER PASSWORD
using System;
using KNmRcpacBD;

namespace Example
{
    class Example
    {
        /// <summary>
        /// Renders nested object arrays recursively inside braces and shows null as "null"; the
        /// delta below, for example, prints as "{ { 1, Ana }, { 2, Luis } }".
        /// </summary>
        static string Show(object value)
        {
            object[] array = value as object[];
            if (array == null)
            {
                return value == null ? "null" : value.ToString();
            }
            return "{ " + string.Join(", ", Array.ConvertAll(array, Show)) + " }";
        }

        static void Main(string[] args)
        {
            // The one KNmRcpac object serves both interfaces below, and the using block disposes
            // it when Main ends.
            using (KNmRcpac server = new KNmRcpac())
            {
                IRemoteDataService service = server;
                Midas.IAppServer appServer = server;

                // Host and port come first, because ProgramLogin and every later call go to that
                // server; the tests call them in the same order.
                service.Set_Appserver(args[0], args[1]);
                object user;
                string error;
                int login = service.ProgramLogin(new object[] { args[2], args[3] }, out user, out error);
                Console.WriteLine("ProgramLogin: " + login + " " + Show(user) + " " + error);

                // Later calls run on the session that was just logged in; here the company code is
                // set before any rows are written or read.
                service.AsignaEmpresa(new object[] { "01" });
                Console.WriteLine("BuscarFechaServidor: " + service.BuscarFechaServidor());

                object ownerData = null;
                int errorCount;
                object delta = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
                object applied = appServer.AS_ApplyUpdates("Empleados", delta, 0, out errorCount, ref ownerData);
                // GetType would throw on a null result; the tests expect DBNull.Value from this
                // call, so this prints DBNull.
                Console.WriteLine("AS_ApplyUpdates: " + applied.GetType().Name + ", errors " + errorCount);

                // Empty parameters go as DBNull.Value and the command text as null; the tests
                // expect these to reach the server as { "" } and "".
                object parameters = DBNull.Value;
                int recsOut;
                object records = appServer.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " " + Show(records));

                object sqlOut;
                int sql = service.EjecutarSQL(new object[] { "SELECT NOMBRE FROM EMPLEADOS" }, out sqlOut, out error);
                Console.WriteLine("EjecutarSQL: " + sql + " " + Show(sqlOut) + " " + error);
            }
        }
    }
}
