/*
 * Returns CodProductor_Mas_kilos as a string with MensajeSalida; there is no flag.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseProductorConMasKilosEntrada
    {
        public string CodProductor_Mas_kilos;
        public string MensajeSalida;
    }
}
