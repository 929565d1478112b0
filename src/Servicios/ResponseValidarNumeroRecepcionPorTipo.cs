/*
 * Holds only a Valido flag and a MensajeSalida string as public fields.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidarNumeroRecepcionPorTipo
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
