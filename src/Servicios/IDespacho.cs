/*
 * Declares the WCF operations of the dispatch service: each takes one request object and returns
 * one response object, and only members marked [OperationContract] are exposed.
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for dispatches.
    /// </summary>
    [ServiceContract]
    public interface IDespacho
    {
        /// <summary>
        /// WCF names each operation after its method, and each message part after its parameter, so
        /// renaming either changes what clients must send.
        /// </summary>
        [OperationContract]
        ResponseListadoPrincipalDespacho ListadoPrincipalDespacho(ListadoPrincipalDespachoRequest ListadoPrincipalDespachorequest);

        [OperationContract]
        ResponseListadoTarjasVaciadasDespacho ListadoTarjasVaciadasDespacho(ListadoTarjasVaciadasDespachoRequest ListadoTarjasVaciadasDespachorequest);

        [OperationContract]
        ResponseVaciarTarjaDespacho VaciarTarjaDespacho(VaciarTarjaDespachoRequest VaciarTarjaDespachorequest);

        [OperationContract]
        ResponseListadoFotosContenedorDespacho ListadoFotosContenedorDespacho(ListadoFotosContenedorDespachoRequest ListadoFotosContenedorDespachorequest);

        [OperationContract]
        ResponseActualizarFotoContenedorDespacho ActualizarFotoContenedorDespacho(ActualizarFotoContenedorDespachoRequest ActualizarFotoContenedorDespachorequest);

        [OperationContract]
        ResponseListadoTarjasPackingListSinDespacho ListadoTarjasPackingListSinDespacho(ListadoTarjasPackingListSinDespachoRequest ListadoTarjasPackingListSinDespachorequest);
    }
}
