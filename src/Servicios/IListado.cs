/*
 * Declares two WCF operations that list processes and the tags emptied into them; each takes one
 * request object and returns one response object.
 */
using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for process listings.
    /// </summary>
    [ServiceContract]
    public interface IListado
    {
        [OperationContract]
        ResponseListadoPrincipalProceso ListadoPrincipalProceso(ListadoPrincipalProcesoRequest ListadoPrincipalProcesorequest);

        [OperationContract]
        ResponseListadoTarjasVaciadasProceso ListadoTarjasVaciadasProceso(ListadoTarjasVaciadasProcesoRequest ListadoTarjasVaciadasProcesorequest);
    }
}
