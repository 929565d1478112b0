/*
 * Returns a MensajeSalida and a lowercase valido flag, false by default.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidarUsuario
    {
        public string MensajeSalida;
        public bool valido;
    }
}
