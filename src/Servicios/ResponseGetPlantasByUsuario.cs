/*
 * Returns a MensajeSalida, a valido flag and a list of Planta.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetPlantasByUsuario
    {
        public string MensajeSalida;
        public bool valido;
        public List<Planta> lista;

        /// <summary>
        /// Starts with an empty list, so a new response holds no null list to check.
        /// </summary>
        public ResponseGetPlantasByUsuario()
        {
            lista = new List<Planta>();
        }
    }
}
