/*
 * Holds one envase's code and description, both as text.
 */
namespace VelviTra.Clases
{
    public class Envase
    {
        public string Cod_Envase { get; set; }
        public string Des_Envase { get; set; }
    }
}
