/*
 * Returns five strings, Nom_Planta through Cod_CSP; no validity flag or message is included.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetParametrosPlanta
    {
        public string Nom_Planta;
        public string Nom_Comuna;
        public string Des_Provincia;
        public string Des_Region;
        public string Cod_CSP;
    }
}
