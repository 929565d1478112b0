/*
 * Holds a boolean Estado, unlike the int Estado in ResponseEstadoFumigado, plus a message.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseProcesoTarjaCerrado
    {
        public bool Estado;
        public string MensajeSalida;
    }
}
