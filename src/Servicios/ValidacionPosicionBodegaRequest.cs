/*
 * Carries CodBodega with int Banda, Piso and Altura, the same position fields
 * ResponseObtenerPosicionActualTarja returns.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidacionPosicionBodegaRequest
    {
        public string CodBodega;
        public int Banda;
        public int Piso;
        public int Altura;

    }
}
