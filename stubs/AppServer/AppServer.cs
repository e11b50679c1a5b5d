// Stand-in for the Kactus application server, the product's separate back end, which can't be had here.
// A plain WCF service of the contract IAppServerService over net.tcp, one instance per session:
// its answers are computed from what it is sent, the providers' rows kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using ComAppServerBridge.ServiceReference;
using KactusDiscovery;

namespace KactusAppServer
{
    //Mono envia un FaultException como falla interna: con el detalle incluido la falla conserva su mensaje
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerService
    {
        private static readonly Dictionary<string, List<object>> Proveedores = new Dictionary<string, List<object>>();

        private bool logueado;

        public static ServiceHost Abrir(string host, string servicio)
        {
            ServiceHost serviceHost = new ServiceHost(typeof(AppServer));
            ServiceEndpoint endpoint = serviceHost.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + "/" + servicio);
            TiposConocidos.Aplicar(endpoint.Contract);
            serviceHost.Open();
            return serviceHost;
        }

        public static void Main(string[] args)
        {
            ServiceHost serviceHost = Abrir(args[0], args[1]);
            Console.WriteLine("Servidor de aplicaciones en " + serviceHost.Description.Endpoints[0].Address + " (Enter para terminar)");
            Console.ReadLine();
            serviceHost.Close();
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", arreglo.Select(Texto)) + " }";
        }

        private void Registrar(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (!logueado)
                throw new FaultException("La sesion debe iniciar con ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Texto(pDataIN) + ")");
            string usuario = (pDataIN != null && pDataIN.Length > 0) ? Convert.ToString(pDataIN[0]) : "";
            logueado = usuario != "";
            pDataOUT = logueado ? new object[] { usuario } : null;
            pStError = logueado ? "" : "Usuario vacio: acceso denegado";
            return logueado ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Proveedores)
            {
                if (!Proveedores.ContainsKey(ProviderName))
                    Proveedores[ProviderName] = new List<object>();
                Proveedores[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object[] filas;
            lock (Proveedores)
                filas = Proveedores.ContainsKey(ProviderName) ? Proveedores[ProviderName].ToArray() : new object[0];
            if (Count >= 0)
                filas = filas.Take(Count).ToArray();
            RecsOut = filas.Length;
            return filas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (Proveedores)
                return Proveedores.Keys.ToArray<object>();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("GenericMethod", pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
