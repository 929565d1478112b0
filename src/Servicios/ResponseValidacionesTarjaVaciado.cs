/*
 * Holds a Valido flag and a MensajeSalida, with no other fields.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidacionesTarjaVaciado
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
