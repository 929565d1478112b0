/*
 * Wraps a single Id_Tarja so that only the tarja identifier is passed.
 */
namespace VelviTra.Clases
{
    public class xTarjaSolo
    {

        public string Id_Tarja { get; set; }
    }
}
