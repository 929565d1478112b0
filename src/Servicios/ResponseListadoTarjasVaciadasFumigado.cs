/*
 * Returns a Valido flag, a MensajeSalida and a list of ListadoTarjasVaciadasFumigado rows.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseListadoTarjasVaciadasFumigado
    {
        public bool Valido;
        public string MensajeSalida;
        public List<ListadoTarjasVaciadasFumigado> lista;

        /// <summary>
        /// Creates the list in the constructor, so a new response holds an empty list rather than
        /// null.
        /// </summary>
        public ResponseListadoTarjasVaciadasFumigado()
        {
            lista = new List<ListadoTarjasVaciadasFumigado>();
        }
    }
}
