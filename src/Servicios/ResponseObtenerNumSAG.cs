/*
 * Returns UltimoNumero as a long, plus MensajeSalida and a Realizado flag.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseObtenerNumSAG
    {
        public long UltimoNumero;
        public string MensajeSalida;
        public bool Realizado;
    }
}
