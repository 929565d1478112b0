/*
 * Reports a MensajeSalida and a valido flag; there is no list or payload.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseEstablecerProporcionesTarjasPorProceso
    {
        public string MensajeSalida;
        public bool valido;
    }
}
