/*
 * Pairs a Valido flag with a MensajeSalida; no position data returns.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidacionPosicionBodega
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
