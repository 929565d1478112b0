/*
 * Carries the hour unparsed, as the single StrHora string field.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidaHoraRequest
    {
        public string StrHora;
    }
}
