/*
 * Declares the WCF operations for tag moves: two listings and MoverTarja, each taking one request
 * object and returning one response; operation and parameter names form part of the contract.
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for warehouse moves of tags.
    /// </summary>
    [ServiceContract]
    public interface IMovimientoTarja
    {
        [OperationContract]
        ResponseListadoPrincipalMovimientoTarja ListadoPrincipalMovimientoTarja(ListadoPrincipalMovimientoTarjaRequest ListadoPrincipalMovimientoTarjarequest);

        [OperationContract]
        ResponseListadoTarjasMovidas ListadoTarjasMovidas(ListadoTarjasMovidasRequest ListadoTarjasMovidasrequest);

        [OperationContract]
        ResponseMoverTarja MoverTarja(MoverTarjaRequest MoverTarjarequest);
    }
}
