/*
 * A tarja row in a fumigation listing: product, state, start date text, bodega, decimal net
 * weight, origin process number, Nom_ProcesoAntes and producer code.
 */
namespace VelviTra.Clases
{
    public class ListadoTarjasVaciadasFumigado
    {

        public string Id_Tarja { get; set; }
        public string Des_Producto { get; set; }
        public string Des_Estado { get; set; }
        public string Fecha_Inicio { get; set; }
        public string Des_Bodega { get; set; }
        public decimal Peso_Neto { get; set; }
        public long Num_Proc_Origen { get; set; }
        public string Nom_ProcesoAntes { get; set; }
        public string Cod_Productor { get; set; }

    }
}
