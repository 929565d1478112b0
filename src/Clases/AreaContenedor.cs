/*
 * Holds a container area's code, name and integer load order.
 */
namespace VelviTra.Clases
{
    public class AreaContenedor
    {
        public string Cod_AreaContenedor { get; set; }
        public string Nom_AreaContenedor { get; set; }
        public int Orden_Carga { get; set; }
    }
}
