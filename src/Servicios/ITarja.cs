using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for pallet tag lookups.
    /// </summary>
    [ServiceContract]
    public interface ITarja
    {
        [OperationContract]
        ResponseExisteTarja ExisteTarja(ExisteTarjaRequest ExisteTarjarequest);
    }
}
