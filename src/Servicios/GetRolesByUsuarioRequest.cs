/*
 * Wraps only a Cod_Usuario string; no other input or logic is held.
 */
using VelviTra.Clases;
using System.Web;

namespace VelviTra.Servicios
{
    public class GetRolesByUsuarioRequest
    {
        public string Cod_Usuario;
    }
}
