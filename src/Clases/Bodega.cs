/*
 * Holds one bodega's code and description, both as text.
 */
namespace VelviTra.Clases
{
    public class Bodega
    {
        public string Cod_Bodega { get; set; }
        public string Des_Bodega { get; set; }
    }
}
