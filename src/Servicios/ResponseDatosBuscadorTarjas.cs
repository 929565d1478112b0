/*
 * Returns a Valido flag, a MensajeSalida text and a list of DatosBuscadorTarja.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseDatosBuscadorTarjas
    {
        public bool Valido;
        public string MensajeSalida;
        public List<DatosBuscadorTarja> lista;

        /// <summary>
        /// Creates the list up front, so a new response holds an empty list rather than null.
        /// </summary>
        public ResponseDatosBuscadorTarjas()
        {
            lista = new List<DatosBuscadorTarja>();
        }
    }
}
