using VelviTra.Clases;
using VelviTra.DataAccess;
using System.Web;

namespace VelviTra.Servicios
{
    /// <summary>
    /// User whose roles are requested.
    /// </summary>
    public class GetRolesByUsuarioRequest
    {
        public string Cod_Usuario;
    }
}
