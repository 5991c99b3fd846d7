/*
 * Declares the COM-visible contract that KNmRcpac implements alongside Midas.IAppServer. Every
 * array-like parameter is typed as object so COM callers can pass it. KNmRcpac casts these values
 * to object[] before forwarding them to the matching operation of the WCF service contract.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;


namespace KNmRcpacBD
{
    [ComVisible(true)]
    [Guid("7A141A7F-9B3C-4615-B9A5-DEB9E0D2FD3B")]
    public interface IRemoteDataService
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);        
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
