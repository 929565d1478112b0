/*
 * Result holder: MensajeSalida text and a valido flag that defaults to false.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseActualizaPrediosTarja
    {
        public string MensajeSalida;
        public bool valido;
    }
}
