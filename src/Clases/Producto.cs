/*
 * Holds a product's code and description along with its Cod_Estado.
 */
namespace VelviTra.Clases
{
    public class Producto
    {
        public string Cod_Producto { get; set; }
        public string Des_Producto { get; set; }
        public string Cod_Estado { get; set; }
    }
}
