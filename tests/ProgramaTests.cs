/*
 * Checks program-wide pieces: the tag lookup, the password encoder and the hosted service program
 * itself. The hosting test starts the program in a separate process and reads one address per
 * service from its output. It then fetches each WSDL and calls one service over SOAP, and kills
 * the process in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using System.Net;
using System.ServiceModel;
using VelviTra.Clases;
using VelviTra.Servicios;
using Xunit;

namespace VelviTra.Tests
{
    public class ProgramaTests
    {
        [Fact]
        public void ExisteTarja_encuentra_la_tarja_insertada_y_no_otra()
        {
            // Inserts a minimal tag with only the columns the lookup needs.
            BaseDatos.Ejecutar("INSERT INTO Tarjas (Id_Tarja, Cod_Tem, Fecha_Tarja, Peso_Neto, Num_Envases, Estado_Fumigado) VALUES ('T900100001', '9001', '20261214', 10, 1, 0)");
            Tarja tarja = new Tarja();

            Assert.True(tarja.ExisteTarja(new ExisteTarjaRequest { Id_Tarja = "T900100001" }).existe);
            Assert.False(tarja.ExisteTarja(new ExisteTarjaRequest { Id_Tarja = "T900100002" }).existe);
        }

        [Fact]
        public void EncryptPass_desplaza_cada_caracter_del_texto_recortado()
        {
            // The input is trimmed to "abc" and each character moves 17 places: a→r, b→s, c→t.
            Assert.Equal("rst", new Encriptador().EncryptPass(" abc "));
        }

        [Fact]
        public void EncryptPass_da_lo_mismo_con_llamadas_simultaneas()
        {
            string[] resultados = new string[2000];
            // Runs 2000 calls in parallel on strings of 1 to 40 'a' characters. Every result must
            // still be the same length of 'r', so concurrent calls must not disturb each other.
            System.Threading.Tasks.Parallel.For(0, resultados.Length, i => resultados[i] = new Encriptador().EncryptPass(new string('a', 1 + i % 40)));

            for (int i = 0; i < resultados.Length; i++)
                Assert.Equal(new string('r', 1 + i % 40), resultados[i]);
        }

        [Fact]
        public void El_programa_abre_los_nueve_servicios_que_publican_su_wsdl_y_atienden_por_soap()
        {
            BaseDatos.Ejecutar("INSERT INTO Tarjas (Id_Tarja, Cod_Tem, Fecha_Tarja, Peso_Neto, Num_Envases, Estado_Fumigado) VALUES ('T900200001', '9002', '20261214', 10, 1, 0)");
            // Its own process: Mono's HTTP hosting swaps the configuration system of the process that hosts it.
            Process programa = Process.Start(new ProcessStartInfo("mono", "VelviTra.exe") {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                List<string> direcciones = new List<string>();
                // Reads output lines until one address per service is collected or the output
                // ends. Each address starts at "http" in the line.
                for (string linea; direcciones.Count < Programa.Servicios.Length && (linea = programa.StandardOutput.ReadLine()) != null; )
                    direcciones.Add(linea.Substring(linea.IndexOf("http")));
                // Fewer addresses mean the program ended before opening every service.
                Assert.Equal(Programa.Servicios.Length, direcciones.Count);
                foreach (string direccion in direcciones)
                    Assert.Contains("wsdl:definitions", new WebClient().DownloadString(direccion + "?wsdl"));

                // Calls the tag service through a SOAP channel with BasicHttpBinding at the base
                // address from the configuration, the same tag inserted above.
                ChannelFactory<ITarja> fabrica = new ChannelFactory<ITarja>(new BasicHttpBinding(),
                    new EndpointAddress(ConfigurationManager.AppSettings["DireccionBase"] + "/Servicios/Tarja.svc"));
                Assert.True(fabrica.CreateChannel().ExisteTarja(new ExisteTarjaRequest { Id_Tarja = "T900200001" }).existe);
                fabrica.Close();
            }
            finally
            {
                // Killing in finally keeps the hosting process from outliving a failed test.
                programa.Kill();
            }
        }
    }
}
