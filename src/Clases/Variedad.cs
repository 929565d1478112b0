/*
 * Holds one variety's code and description, both as text.
 */
namespace VelviTra.Clases
{
    public class Variedad
    {
        public string Cod_Variedad { get; set; }
        public string Des_Variedad { get; set; }
    }
}
