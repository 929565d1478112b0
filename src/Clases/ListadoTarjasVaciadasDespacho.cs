/*
 * A tarja row for a dispatch: producer code, envase description and count, and product
 * description.
 */
namespace VelviTra.Clases
{
    public class ListadoTarjasVaciadasDespacho
    {
        public string Id_Tarja { get; set; }
        public string Cod_Productor { get; set; }
        public string Des_Envase { get; set; }
        public int Num_Envases { get; set; }
        public string Des_Producto { get; set; }

    }
}
