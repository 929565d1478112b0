using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using VelviTra.Servicios;

namespace VelviTra
{
    /// <summary>
    /// Self-host of the back end: one ServiceHost per service at DireccionBase/Servicios/Name.svc.
    /// </summary>
    public class Programa
    {
        public static readonly Type[] Servicios = {
            typeof(Listado), typeof(Vaciado), typeof(Tarja), typeof(Impresion), typeof(Recepcion),
            typeof(Fumigado), typeof(PackingList), typeof(Despacho), typeof(MovimientoTarja) };

        /// <summary>
        /// Opens the host of each service; the endpoints and behaviours come from App.config.
        /// </summary>
        public static List<ServiceHost> AbrirServicios()
        {
            // Each open service keeps two pool threads waiting for requests; without more at hand, Mono's slow
            // thread injection holds the first requests for many seconds.
            ThreadPool.SetMinThreads(4 * Servicios.Length, 4 * Servicios.Length);
            List<ServiceHost> hosts = new List<ServiceHost>();
            foreach (Type servicio in Servicios)
            {
                ServiceHost host = new ServiceHost(servicio, new Uri(ConfigurationManager.AppSettings["DireccionBase"] + "/Servicios/" + servicio.Name + ".svc"));
                host.Open();
                hosts.Add(host);
            }
            return hosts;
        }

        public static void Main()
        {
            foreach (ServiceHost host in AbrirServicios())
                Console.WriteLine("Escuchando en " + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
