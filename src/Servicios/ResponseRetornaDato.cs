/*
 * Returns DatoCampo as text, with Valido and MensajeSalida beside it.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaDato
    {
        public bool Valido;
        public string DatoCampo;
        public string MensajeSalida;
    }
}
