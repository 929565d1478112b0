/*
 * Plain holder; Fecha is a string rather than a DateTime, so no format is enforced here.
 */
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    public class ObtenerNumSAGRequest
    {
        public string Cod_Tem;
        public string Id_Planta;
        public string Fecha;
        public long Num_Despacho;
    }
}
