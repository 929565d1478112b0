/*
 * Carries a Cod_Usuario string and a SinSelecciona flag, which defaults to false.
 */
using VelviTra.Clases;
using System.Web;

namespace VelviTra.Servicios
{
    public class GetPlantasByUsuarioRequest
    {
        public string Cod_Usuario;
        public bool SinSelecciona;
    }
}
