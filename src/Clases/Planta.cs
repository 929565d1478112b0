/*
 * Holds one planta's Id_Planta and Nom_Planta, both as text.
 */
namespace VelviTra.Clases
{
    public class Planta
    {
        public string Id_Planta { get; set; }
        public string Nom_Planta { get; set; }
    }
}
