/*
 * Reports an Existe flag, false until set, and a MensajeSalida text.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseValidarExiste
    {
        public bool Existe;
        public string MensajeSalida;
    }
}
