/*
 * Declares the reception service's WCF operations. Each takes one request object and returns one
 * response object, and only methods marked [OperationContract] can be called by clients.
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for receptions and their tags.
    /// </summary>
    [ServiceContract]
    public interface IRecepcion
    {
        [OperationContract]
        ResponseListadoPrincipalRecepcion ListadoPrincipalRecepcion(ListadoPrincipalRecepcionRequest ListadoPrincipalRecepcionrequest);

        /// <summary>
        /// Clients bind to these method and parameter names as written, so a rename is a contract
        /// change.
        /// </summary>
        [OperationContract]
        ResponseGuardarRecepcionSinPelonCamionCompleto GuardarRecepcionSinPelonCamionCompleto(GuardarRecepcionSinPelonCamionCompletoRequest GuardarRecepcionSinPelonCamionCompletorequest);

        [OperationContract]
        ResponseObtenerDatosRecepcion ObtenerDatosRecepcion(ObtenerDatosRecepcionRequest ObtenerDatosRecepcionrequest);

        [OperationContract]
        ResponseActualizarPesosTarjaDetalle ActualizarPesosTarjaDetalle(ActualizarPesosTarjaDetalleRequest ActualizarPesosTarjaDetallerequest);

        [OperationContract]
        ResponseImprimirEtiquetaTarja ImprimirEtiquetaTarja(ImprimirEtiquetaTarjaRequest ImprimirEtiquetaTarjarequest);
    }
}
