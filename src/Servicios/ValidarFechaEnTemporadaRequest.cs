/*
 * Holds a Fecha string and a Cod_Tem string, with no parsing done here.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidarFechaEnTemporadaRequest
    {
        public string Fecha;
        public string Cod_Tem;
    }
}
