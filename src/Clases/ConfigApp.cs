/*
 * Carries a single application flag, Digita_Tarja, as a bool.
 */
namespace VelviTra.Clases
{
    public class ConfigApp
    {
        public bool Digita_Tarja { get; set; }
    }
}
