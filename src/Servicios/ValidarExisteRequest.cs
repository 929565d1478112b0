/*
 * Pairs a Tabla name with a Filtro string; both are plain fields.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidarExisteRequest
    {
        public string Tabla;
        public string Filtro;
    }
}
