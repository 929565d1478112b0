/*
 * Holds MensajeSalida, a valido flag and the Cod_TemActiva string.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetTemporadaActiva
    {
        public string MensajeSalida;
        public bool valido;
        public string Cod_TemActiva;
    }
}
