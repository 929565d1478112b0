/*
 * Returns a long NumLote, a MensajeSalida and a valido flag.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaLoteTarja
    {
        public long NumLote;
        public string MensajeSalida;
        public bool valido;
    }
}
