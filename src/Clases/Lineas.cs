/*
 * Holds a single long Id_Linea, the type Vaciado.Insertar stores.
 */
namespace VelviTra.Clases
{
    public class Lineas
    {
        public long Id_Linea { get; set; }
        
    }
}
