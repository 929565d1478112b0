/*
 * Returns an int Estado, zero by default, alongside a MensajeSalida string.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseEstadoFumigado
    {
        public int Estado;
        public string MensajeSalida;
    }
}
