/*
 * Wraps a single Cod_Planta string as its only field, without methods.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class GetParametrosPlantaRequest
    {
        public string Cod_Planta;
    }
}
