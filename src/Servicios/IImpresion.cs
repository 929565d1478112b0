using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for label printing.
    /// </summary>
    [ServiceContract]
    public interface IImpresion
    {
        [OperationContract]
        ResultadoImprimirEtiquetaZPL ImprimirEtiquetaZPL(ImprimirEtiquetaZPLRequest ImprimirEtiquetaZPLrequest);
    }
}
