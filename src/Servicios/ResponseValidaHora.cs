/*
 * Holds a Valido flag, false by default, and a MensajeSalida text.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidaHora
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
