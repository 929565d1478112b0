/*
 * Tarja fields without underscores in their names: product, envase, integer inspection state,
 * current planta, especie and numeric subespecie, date as text, bodega, decimal net weight, envase
 * count, variety and producer.
 */
namespace VelviTra.Clases
{
    public class xTarja
    {
        public string CodProducto { get; set; }
        public string CodEnvase { get; set; }
        public int EstadoInspec { get; set; }
        public string IdPlantaActual { get; set; }
        public string CodEspecie { get; set; }
        public int CodSubEspecie { get; set; }
        public string FechaTarja { get; set; }
        public string CodBodega { get; set; }
        public decimal PesoNeto { get; set; }
        public int NumEnvases { get; set; }
        public string CodVariedad { get; set; }
        public string CodProductor { get; set; }
    }
}
