// Stand-in for the application server, not the real one: hosts IKBipaprdWCF at
// net.tcp://localhost:PORT/IKBipaprdWCF, prints a line for each call and answers from what it
// receives, keeping state per session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBipaprdBD.ServiceReference;

namespace KBipaprdServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKBipaprdWCF
    {
        string user;
        object company;
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        static string Show(object value)
        {
            if (value is string)
                return "\"" + value + "\"";
            if (value is Array)
                return "{" + string.Join(", ", ((Array)value).Cast<object>().Select(Show)) + "}";
            return value == null ? "null" : value.ToString();
        }

        static void Log(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + " " + string.Join(" ", inputs.Select(Show)));
        }

        void Call(string operation, params object[] inputs)
        {
            Log(operation, inputs);
            if (user == null)
                throw new FaultException("Log in first: " + operation);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "Login refused: no user given";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            data[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, CommandText, Params);
            object records;
            if (!data.TryGetValue(ProviderName, out records))
                throw new FaultException("Provider " + ProviderName + " holds no data");
            RecsOut = 1;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", data.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(pStCodUsua + "/" + program)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            pDataOUT = new object[] { pDataIN[0], company };
            pStError = "";
            return pDataIN.Length;
        }

        static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + args[0] + "/IKBipaprdWCF";
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKBipaprdWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
