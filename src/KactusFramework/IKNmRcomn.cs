/*
 * COM clients reach the application server through this contract. Set_Appserver must be called
 * first because it builds the channel that every other call uses; each result passes back as an
 * int status, an out object or an out error string.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRcomnBD
{
    /// <summary>
    /// The fixed GUID and the declaration order give COM clients a stable interface identity and
    /// layout, so changing either breaks clients already bound to it.
    /// </summary>
    [ComVisibleAttribute(true)]
    [Guid("CA659FB5-7083-408C-8787-F530972C5F78")]
    public interface IKNmRcomn
    {
        //Set_Appserver
        void Set_Appserver(string servidor, string servicio);

        //ProgramLogin
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        //Generic
        int Generic(object pDataIN, out object pDataOUT);

        //BuscarFechaServidor
        DateTime BuscarFechaServidor();

        //ActualizarSalidas
        void ActualizarSalidas(string pStCodProg);
        
        //BuscarPathProgramaArreglo
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        //GenerarRMT
        int GenerarRMT(object pDataIN);
        
        //AsignaEmpresa
        void AsignaEmpresa(object pDataIN);

        //EjecutarSQL
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        //GenericMethod
        int GenericMethod(object pDataIn, out object pDataOut, out string pStError);
       
    }
}
