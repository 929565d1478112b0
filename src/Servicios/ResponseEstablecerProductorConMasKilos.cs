/*
 * Outcome holder with MensajeSalida and a lowercase valido flag, false until set.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseEstablecerProductorConMasKilos
    {
        public string MensajeSalida;
        public bool valido;
    }
}
