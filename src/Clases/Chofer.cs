/*
 * Holds one chofer's rut_chofer and nom_chofer, both as text.
 */
namespace VelviTra.Clases
{
    public class Chofer
    {
        public string rut_chofer { get; set; }
        public string nom_chofer { get; set; }
    }
}
