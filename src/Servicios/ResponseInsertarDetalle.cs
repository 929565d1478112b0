/*
 * Reports a Realizado flag and a MensajeSalida text; no other data returns.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseInsertarDetalle
    {
        public bool Realizado;
        public string MensajeSalida;
    }
}
