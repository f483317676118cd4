/*
 * Declares the COM-visible contract that KBipaprd implements alongside IAppServer. It covers
 * choosing the server and port, logging in, and the remote operations whose variant arguments the
 * implementation casts to object arrays for the service.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KBipaprdBD
{
    [ComVisible(true)]
    [Guid("0E433E7E-526B-494F-B823-77CE635F06B2")]
    public interface IKBipaprd
    {
        // IKBipaprd Members
        void Set_Appserver(string server, string port);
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
