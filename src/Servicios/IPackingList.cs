/*
 * Declares the packing-list WCF operations, each with one request and one response object, exposed
 * because of [OperationContract].
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for packing lists.
    /// </summary>
    [ServiceContract]
    public interface IPackingList
    {
        [OperationContract]
        ResponseListadoPrincipalPackingList ListadoPrincipalPackingList(ListadoPrincipalPackingListRequest ListadoPrincipalPackingListrequest);

        [OperationContract]
        ResponseListadoTarjasVaciadasPackingList ListadoTarjasVaciadasPackingList(ListadoTarjasVaciadasPackingListRequest ListadoTarjasVaciadasPackingListrequest);

        /// <summary>
        /// The operation is exposed under the name VaciadarTarjaPackingList exactly as spelled, so
        /// clients bind to that spelling.
        /// </summary>
        [OperationContract]
        ResponseVaciadarTarjaPackingList VaciadarTarjaPackingList(VaciadarTarjaPackingListRequest VaciadarTarjaPackingListrequest);
    }
}
