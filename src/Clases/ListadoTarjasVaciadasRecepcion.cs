/*
 * A reception tarja row: producer code and name, envase, and gross and net weights as doubles.
 */
namespace VelviTra.Clases
{
    public class ListadoTarjasVaciadasRecepcion
    {
        public string Id_Tarja { get; set; }  
        public string Cod_Productor { get; set; }
        public string Nom_Productor { get; set; }
        public string Des_Envase { get; set; }
        public double Peso_Bruto { get; set; }
        public double Peso_Neto { get; set; }

    }
}
