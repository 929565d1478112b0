/*
 * Holds one productor's code and name, both as text.
 */
namespace VelviTra.Clases
{
    public class Productor
    {
        public string Cod_Productor { get; set; }
        public string Nom_Productor { get; set; }
    }
}
