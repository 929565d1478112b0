/*
 * An emptied tarja row: producer code and name, envase and product descriptions, and net weight as
 * a double.
 */
namespace VelviTra.Clases
{
    public class ListadoTarjasVaciadas
    {
        public string Id_Tarja { get; set; }  
        public string Cod_Productor { get; set; }
        public string Nom_Productor { get; set; }
        public string Des_Envase { get; set; }
        public string Des_Producto { get; set; }
        public double  Peso_Neto { get; set; }

    }
}
