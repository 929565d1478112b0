/*
 * Same shape as the other outcome holders: MensajeSalida plus a valido flag.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseEstablecerProporcionesTarjasLotes
    {
        public string MensajeSalida;
        public bool valido;
    }
}
