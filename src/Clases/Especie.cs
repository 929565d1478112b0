/*
 * Holds one especie's code and description, both as text.
 */
namespace VelviTra.Clases
{
    public class Especie
    {
        public string Cod_Especie { get; set; }
        public string Des_Especie { get; set; }
    }
}
