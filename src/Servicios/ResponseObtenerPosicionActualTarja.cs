/*
 * Returns a Cod_Bodega with int Banda, Piso and Altura, a cod_estado string, a MensajeSalida and a
 * valido flag.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseObtenerPosicionActualTarja
    {
        public string Cod_Bodega;
        public int Banda;
        public int Piso;
        public int Altura;
        public string cod_estado;
        public string MensajeSalida;
        public bool valido;
    }
}
