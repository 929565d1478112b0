/*
 * Returns a MensajeSalida, a valido flag and a list of Rol.
 */
using VelviTra.Clases;
using System.Collections.Generic;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetRolesByUsuario
    {
        public string MensajeSalida;
        public bool valido;
        public List<Rol> lista;

        /// <summary>
        /// Allocates the list here, so a new response starts empty rather than null.
        /// </summary>
        public ResponseGetRolesByUsuario()
        {
            lista = new List<Rol>();
        }
    }
}
