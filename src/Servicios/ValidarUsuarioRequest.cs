/*
 * Carries Cod_Usuario and Password as two plain string fields without methods.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidarUsuarioRequest
    {
        public string Cod_Usuario;
        public string Password;
    }
}
