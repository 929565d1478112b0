/*
 * Same six fields and types as VerificaMezclarProductoRequest, with NumProceso again a decimal.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class VerificaMezclarVariedadRequest
    {
        public decimal NumProceso;
        public string Id_Planta;
        public string Cod_Tem;
        public string Vista;
        public string Tarja;
        public string TipoProceso;
    }
}
