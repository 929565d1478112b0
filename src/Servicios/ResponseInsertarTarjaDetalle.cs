/*
 * Holds MensajeSalida and a Realizado flag, false until the producer sets it.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseInsertarTarjaDetalle
    {
        public string MensajeSalida;
        public bool Realizado;
    }
}
