/*
 * Returns a MensajeSalida, a valido flag and a list of Temporada.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetTemporadas
    {
        public string MensajeSalida;
        public bool valido;
        public List<Temporada> lista;

        /// <summary>
        /// Allocates the list here, so a new response starts empty rather than null.
        /// </summary>
        public ResponseGetTemporadas()
        {
            lista = new List<Temporada>();
        }
    }
}
