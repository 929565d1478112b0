/*
 * Declares the fumigation service's WCF operations; each takes one request object and returns one
 * response, and only [OperationContract] members are exposed.
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for fumigations.
    /// </summary>
    [ServiceContract]
    public interface IFumigado
    {
        /// <summary>
        /// The parameter is named ListadoFumigadorequest rather than after its type, and that name
        /// is part of the message clients send.
        /// </summary>
        [OperationContract]
        ResponseListadoPrincipalFumigado ListadoPrincipalFumigado(ListadoPrincipalFumigadoRequest ListadoFumigadorequest);

        [OperationContract]
        ResponseInsertarDetalle InsertarDetalle(InsertarDetalleRequest InsertarDetallerequest);

        [OperationContract]
        ResponseListadoTarjasVaciadasFumigado ListadoTarjasVaciadasFumigado(ListadoTarjasVaciadasFumigadoRequest ListadoTarjasVaciadasFumigadorequest);

        [OperationContract]
        ResponseListadoTarjasaVaciarFumigadoPorTipo ListadoTarjasaVaciarFumigadoPorTipo(ListadoTarjasaVaciarFumigadoPorTipoRequest ListadoTarjasaVaciarFumigadoPorTiporequest);

        [OperationContract]
        ResponseValidarNumeroRecepcionPorTipo ValidarNumeroRecepcionPorTipo(ValidarNumeroRecepcionPorTipoRequest ValidarNumeroRecepcionPorTiporequest);
    }
}
