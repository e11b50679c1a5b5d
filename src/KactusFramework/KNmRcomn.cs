using System;
using System.Runtime.InteropServices;
using ComAppServerBridge.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;

//-----------------------------
namespace KNmRcomnBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("97B64013-710E-42AF-A7AB-8F2B332BE59B")]
    [ProgId("KNmRcomnBD.KNmRcomn")]
    public class KNmRcomn : IKNmRcomn, Midas.IAppServer, IDisposable
    {
        private IAppServerService com;

        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_servidor;
        private string g_servicio;

        public KNmRcomn()
        {

        }

        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }










        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object Valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ((Valor == null) ? DBNull.Value : Valor);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object Valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ((Valor == null) ? DBNull.Value : Valor);
            }
            catch (TimeoutException ex)
            {
                //El servidor pudo aplicar el Delta: se reconecta pero no se reenvia
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            object[] Params1;

            if ((Params is Object[]) && (!(Params is DBNull)))
                Params1 = (object[])Params;
            else
            {
                Params1 = new object[1];
                Params1[0] = Params;

            }

            try
            {
                Object salida;
                salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return salida;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object salida;
                salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return salida;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object salida;
                salida = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return salida;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] Data1;

            if (!(Data is DBNull))
            {

                Data1 = (Object[])Data;
            }
            else
            {
                Data1 = new object[1];
                Data1[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Data1);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data1);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public Object AS_GetProviderNames()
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                return;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                int resultado = com.ProgramLogin((object[])p_data_in, out object[] pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return (resultado);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return (1);
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return (1);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN1;

            if (pDataIN is DBNull)
            {
                pDataIN1 = new object[1];
                pDataIN1[0] = "";
            }
            else
                pDataIN1 = (object[])pDataIN;

            try
            {
                int resultado = com.Generic(pDataIN1, out object[] pDataOut);
                pDataOUT = pDataOut;
                return (resultado);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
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
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out object[] Dataout);

                pDataOUT = Dataout;

            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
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
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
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
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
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
            try
            {
                int resultado = com.EjecutarSQL((object[])pDataIN, out object[] pDataOut, out pStError);

                pDataOUT = pDataOut;

                return (resultado);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                int resultado = com.EjecutarSQL((object[])pDataIN, out object[] pDataOut, out pStError);

                pDataOUT = pDataOut;

                return (resultado);
            }
            catch (TimeoutException ex)
            {
                //El servidor pudo ejecutar la sentencia: se reconecta pero no se reenvia
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }


        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                int resultado = com.GenericMethod((object[])pDataIn, out object[] pDataOUT, out pStError);

                pDataOut = pDataOUT;

                return (resultado);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }










        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            com = new ServiceWrapper<IAppServerService>(servidor, servicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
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

namespace ComAppServerBridge.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmRcomnWCF", SessionMode = SessionMode.Required)]
    public interface IAppServerService
    {
        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object[] Params, ref Object OwnerData);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_DataRequestResponse")]
        Object AS_DataRequest(string ProviderName, Object[] Data);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_GetProviderNamesResponse")]
        [ServiceKnownType(typeof(object[]))]
        Object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        Object AS_GetParams(string ProviderName, ref Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AS_Execute", ReplyAction = "http://kactus/IKNmRcomnWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmRcomnWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/Generic", ReplyAction = "http://kactus/IKNmRcomnWCF/GenericResponse")]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmRcomnWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmRcomnWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmRcomnWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmRcomnWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmRcomnWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmRcomnWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmRcomnWCF/GenericMethod", ReplyAction = "http://kactus/IKNmRcomnWCF/GenericMethodResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
