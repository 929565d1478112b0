/*
 * Carries a Valido flag and a MensajeSalida; it declares no methods.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidarFechaEnTemporada
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
