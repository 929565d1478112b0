using System.ServiceModel;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Service contract for emptying tags into a process.
    /// </summary>
    [ServiceContract]
    public interface IVaciado
    {
        [OperationContract]
        ResponseVaciarTarja VaciarTarja(VaciarTarjaRequest VaciarTarjarequest);
    }
}
