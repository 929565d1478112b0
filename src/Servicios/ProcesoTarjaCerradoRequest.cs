/*
 * Holds Tarja, TipoProceso and Cod_Tem strings; it has no methods.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ProcesoTarjaCerradoRequest
    {
        public string Tarja;
        public string TipoProceso;
        public string Cod_Tem;
    }
}
