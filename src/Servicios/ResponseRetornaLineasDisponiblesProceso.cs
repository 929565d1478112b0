/*
 * Returns a MensajeSalida, a Valido flag and a list of Lineas.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaLineasDisponiblesProceso
    {
        public string MensajeSalida;
        public bool Valido;
        public List<Lineas> lista;

        /// <summary>
        /// Creates the list in the constructor, so a new response holds an empty list rather than
        /// null.
        /// </summary>
        public ResponseRetornaLineasDisponiblesProceso()
        {
            lista = new List<Lineas>();
        }
    }
}
