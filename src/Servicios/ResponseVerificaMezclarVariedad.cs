/*
 * Same two fields as ResponseVerificaMezclarProducto: Valido and MensajeSalida.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseVerificaMezclarVariedad
    {
        public bool Valido;
        public string MensajeSalida;
    }
}
