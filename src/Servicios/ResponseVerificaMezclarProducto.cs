/*
 * Pairs a Valido flag with a MensajeSalida, with no other fields.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseVerificaMezclarProducto
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
