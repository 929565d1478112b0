/*
 * Names a Tabla, a Campo and a Filtro as three plain strings.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class RetornaDatoRequest
    {
        public string Tabla;
        public string Campo;
        public string Filtro;
    }
}
