/*
 * Carries Id_Planta, Cod_Tem and the two client codes Cod_Cliente and Cod_ClienteInt as strings.
 */
using VelviTra.Clases;
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    public class RetornaPackingListClienteRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Cod_Cliente;
        public string Cod_ClienteInt;
    }
}
