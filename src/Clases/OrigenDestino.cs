/*
 * Holds one origin or destination code and its name, both as text.
 */
namespace VelviTra.Clases
{
    public class OrigenDestino
    {
        public string Cod_OriDest { get; set; }
        public string Nom_OriDest { get; set; }
    }
}
