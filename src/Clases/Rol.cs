/*
 * Holds one role's code and name, both as text.
 */
namespace VelviTra.Clases
{
    public class Rol
    {
        public string Cod_Rol { get; set; }
        public string Nom_Rol { get; set; }
    }
}
