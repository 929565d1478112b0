/*
 * Carries just Id_Planta and Cod_Tem strings, with no behavior of its own.
 */
using VelviTra.Clases;
using System.Web;

namespace VelviTra.Servicios
{
    public class ListadoPrincipalFumigadoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
    }
}
