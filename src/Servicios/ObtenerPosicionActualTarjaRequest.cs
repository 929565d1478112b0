/*
 * Pairs an Id_Tarja with an Id_Planta; both are plain string fields.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ObtenerPosicionActualTarjaRequest
    {
        public string Id_Tarja;
        public string Id_Planta;
    }
}
