/*
 * Same shape as ResponseRetornaDato, except DatoCampo is a byte array.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaFoto
    {
        public bool Valido;
        public byte[] DatoCampo;
        public string MensajeSalida;
    }
}
