/*
 * Answers whether a tag id exists by querying the Tarjas set of a BeldebexEntities context.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using VelviTra.Modelo;
using System.Net.NetworkInformation;
using System.ServiceModel.Web;


namespace VelviTra.Servicios
{
    public class Tarja : ITarja
    {
        public ResponseExisteTarja ExisteTarja(ExisteTarjaRequest ExisteTarjarequest)
        {
            
            ResponseExisteTarja response = new ResponseExisteTarja();
            using (BeldebexEntities db = new BeldebexEntities())
            {
                // Only presence is checked. When no tag matches, existe keeps the value the
                // response was constructed with.
                var Datos = db.Tarjas.FirstOrDefault(s => s.Id_Tarja == ExisteTarjarequest.Id_Tarja);
                if(Datos!= null)
                {
                    response.existe = true;
                }
            }

            return response;
        }
    }
}
