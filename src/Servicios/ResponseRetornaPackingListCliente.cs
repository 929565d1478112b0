/*
 * Returns a MensajeSalida, a Valido flag and a list of Plist.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaPackingListCliente
    {
        public string MensajeSalida;
        public bool Valido;
        public List<Plist> lista;

        /// <summary>
        /// Allocates the list here, so a new response starts empty rather than null.
        /// </summary>
        public ResponseRetornaPackingListCliente()
        {
            lista = new List<Plist>();
        }
    }
}
