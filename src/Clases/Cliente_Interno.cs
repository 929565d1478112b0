/*
 * Holds one internal client's code and name, both as text.
 */
namespace VelviTra.Clases
{
    public class Cliente_Interno
    {
        public string Cod_ClienteInt { get; set; }
        public string Nom_ClienteInt { get; set; }
    }
}
