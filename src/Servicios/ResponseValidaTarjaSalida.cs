/*
 * Reports its outcome through a boolean Estado, plus a MensajeSalida string.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidaTarjaSalida
    {
        public bool Estado;
        public string MensajeSalida;
    }
}
