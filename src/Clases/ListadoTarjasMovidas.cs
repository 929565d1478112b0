/*
 * A moved tarja with its origin bodega, envase and product descriptions, and kilos.
 */
namespace VelviTra.Clases
{
    public class ListadoTarjasMovidas
    {
        public string Id_Tarja { get; set; }
        public string Des_BodegaOrigen { get; set; }
        public string Des_Envase { get; set; }
        public string Des_Producto { get; set; }
        public decimal Kilos { get; set; }
    }
}
