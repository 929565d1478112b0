/*
 * Wraps only an Id_Tarja string; the class declares no methods.
 */
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    public class ExisteTarjaRequest
    {
        public string Id_Tarja;
    }
}
