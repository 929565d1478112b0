/*
 * Returns a Valido flag, a MensajeSalida and a list of ListadoFumigado.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseListadoPrincipalFumigado
    {
        public bool Valido;
        public string MensajeSalida;
        public List<ListadoFumigado> lista;

        /// <summary>
        /// Creates the list up front, so a new response holds an empty list rather than null.
        /// </summary>
        public ResponseListadoPrincipalFumigado()
        {
            lista = new List<ListadoFumigado>();
        }
    }
}
