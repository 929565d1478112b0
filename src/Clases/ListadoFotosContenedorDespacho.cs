/*
 * A container photo's code, name, and the photo itself held as a string.
 */
namespace VelviTra.Clases
{
    public class ListadoFotosContenedorDespacho

    {

        public string Cod_FotoContenedor { get; set; }
        public string Nom_FotoContenedor { get; set; }
        public string Foto { get; set; }


    }
}
