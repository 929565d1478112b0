/*
 * Returns a Valido flag, a MensajeSalida and a list of xTarjaSolo.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseListadoTarjasaVaciarFumigadoPorTipo
    {
        public bool Valido;
        public string MensajeSalida;
        public List<xTarjaSolo> lista;

        /// <summary>
        /// Creates the list in the constructor, so a new response holds an empty list rather than
        /// null.
        /// </summary>
        public ResponseListadoTarjasaVaciarFumigadoPorTipo()
        {
            lista = new List<xTarjaSolo>();
        }
    }
}
