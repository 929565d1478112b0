/*
 * Holds one predio's numeric code and its name as text.
 */
namespace VelviTra.Clases
{
    public class Predio
    {
        public long Cod_Predio { get; set; }
        public string Nom_Predio { get; set; }
    }
}
