/*
 * Exercises the reception service and label printing. Recibir seeds the masters and saves a truck
 * reception of a given number of bins, and each bin should become a tag. Later tests read the
 * reception back, split weights, and handle quotes in text. A local TCP listener plays the
 * printer, and Etiqueta returns what the service sent it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using VelviTra.Servicios;
using Xunit;
using static VelviTra.Tests.BaseDatos;

namespace VelviTra.Tests
{
    public class RecepcionTests
    {
        static ResponseGuardarRecepcionSinPelonCamionCompleto Recibir(string k, int bultos, bool nueva = true, Action<GuardarRecepcionSinPelonCamionCompletoRequest> cambiar = null)
        {
            // Set nueva to false for a second reception in a season whose masters already exist.
            if (nueva)
            {
                Maestros(k);
                Ejecutar($"INSERT INTO Predio VALUES ('PA{k}', 'F1', 'Fundo Uno'); INSERT INTO Origen_Destino VALUES ('OR{k}', 'Origen')");
            }
            // Makes sure a pallet base BP0 with zero tare exists. The reception needs such a base,
            // and the test without one relies on changing it.
            if (Convert.ToInt32(Escalar("SELECT count(*) FROM Base_Pallet WHERE Cod_Base = 'BP0'")) == 0)
                Ejecutar("INSERT INTO Base_Pallet VALUES ('BP0', 0)");
            var request = new GuardarRecepcionSinPelonCamionCompletoRequest {
                Id_Planta = Planta, Cod_Tem = k, Fecha = "2026-12-14", GuiaProductor = 555, Cod_Productor = "PA" + k, Cod_Variedad = "VA" + k,
                Cod_Producto = "PR" + k, Cod_Estado = "ES" + k, Cod_Bodega = "BA" + k, KilosGuia = 1000, PesoEntrada = 1000, CantidadBultos = bultos,
                Patente = "AB1234", Rut_Chofer = "11-1", Nom_Chofer = "Pedro", HumedadInicial = 18.5m, Cod_Envase = "EN" + k,
                Cod_ClienteInt = "CI" + k, Cod_Origen = "OR" + k, Cod_Predio = "F1" };
            // Lets a test alter request fields after defaults are set.
            cambiar?.Invoke(request);
            return new Recepcion().GuardarRecepcionSinPelonCamionCompleto(request);
        }

        static string Etiqueta(TcpListener oyente)
        {
            // Accepts one connection and reads until the sender closes it, so it returns the whole
            // label.
            using (TcpClient cliente = oyente.AcceptTcpClient())
            using (StreamReader lector = new StreamReader(cliente.GetStream()))
                return lector.ReadToEnd();
        }

        [Fact]
        public void GuardarRecepcion_crea_una_tarja_por_bulto_con_su_productor_predio_y_lote()
        {
            var respuesta = Recibir("9101", 3);

            Assert.True(respuesta.Realizado);
            // Three bins produce three tags, and the first reception of a season gets number 1.
            Assert.Equal("3 de 3 tarjas creadas", respuesta.MensajeSalida);
            Assert.Equal(1, respuesta.NumRecep);
            // Restricts each count to tags of reception 1.
            string deLaRecepcion = "WHERE Cod_Tem = '9101' AND Id_Tarja IN (SELECT Id_Tarja FROM Det_Recep WHERE Num_Recep = 1 AND Cod_Tem = '9101')";
            Assert.Equal(3, Convert.ToInt32(Escalar("SELECT count(*) FROM Tarjas " + deLaRecepcion + " AND Tip_Proc_Origen = 'RE' AND Num_Proc_Origen = 1 AND Cod_Productor = 'PA9101'")));
            Assert.Equal(3, Convert.ToInt32(Escalar("SELECT count(*) FROM Prod_Tarja " + deLaRecepcion + " AND Cod_Productor = 'PA9101' AND Porc_Prod = 1")));
            Assert.Equal(3, Convert.ToInt32(Escalar("SELECT count(*) FROM Prod_Lotes " + deLaRecepcion + " AND Num_Recep = 1")));
            // Each tag also gets a producer, lot and plot row.
            Assert.Equal(3, Convert.ToInt32(Escalar("SELECT count(*) FROM Det_TarjaProductorRot " + deLaRecepcion + " AND Cod_Predio = 'F1'")));
        }

        [Fact]
        public void Dos_recepciones_seguidas_toman_numeros_y_tarjas_consecutivos()
        {
            var primera = Recibir("9102", 2);
            var segunda = Recibir("9102", 1, false);

            Assert.Equal(primera.NumRecep + 1, segunda.NumRecep);
            // The first reception used tags 1 and 2, so the second gets tag 3, padded to ten
            // digits. The season's counter ends at 3.
            Assert.Equal("0000000003", Escalar($"SELECT Id_Tarja FROM Det_Recep WHERE Cod_Tem = '9102' AND Num_Recep = {segunda.NumRecep}"));
            Assert.Equal(3L, Convert.ToInt64(Escalar("SELECT Ultima_Tarja FROM Ultima_Tarja WHERE Cod_Tem = '9102'")));
        }

        [Fact]
        public void GuardarRecepcion_sin_base_de_pallet_sin_tara_no_crea_tarjas()
        {
            // Giving every zero-tare base a tare of 1 leaves none without tare. The finally block
            // restores BP0 for the other tests.
            Ejecutar("UPDATE Base_Pallet SET Tara_Base = 1 WHERE Tara_Base = 0");
            try
            {
                var respuesta = new Recepcion().GuardarRecepcionSinPelonCamionCompleto(new GuardarRecepcionSinPelonCamionCompletoRequest {
                    Id_Planta = Planta, Cod_Tem = "9103", Fecha = "2026-12-14", CantidadBultos = 2 });

                Assert.False(respuesta.Realizado);
                Assert.Equal("Falta definir base de pallet sin tara.", respuesta.MensajeSalida);
                // The refused reception must create no tags.
                Assert.Equal(0, Convert.ToInt32(Escalar("SELECT count(*) FROM Tarjas WHERE Cod_Tem = '9103'")));
            }
            finally
            {
                Ejecutar("UPDATE Base_Pallet SET Tara_Base = 0 WHERE Cod_Base = 'BP0'");
            }
        }

        [Fact]
        public void ListadoPrincipalRecepcion_muestra_la_recepcion_abierta_de_la_temporada()
        {
            Recibir("9104", 1);

            var lista = new Recepcion().ListadoPrincipalRecepcion(new ListadoPrincipalRecepcionRequest { Cod_Tem = "9104", Id_Planta = Planta });

            Assert.True(lista.Valido);
            var recepcion = Assert.Single(lista.lista);
            Assert.Equal(1, recepcion.Num_Recep);
            Assert.Equal(555, recepcion.Num_Guia);
            Assert.Equal("Agrícola A", recepcion.Nom_Productor);
            Assert.Equal("Cliente interno", recepcion.Nom_ClienteInterno);
        }

        [Fact]
        public void ObtenerDatosRecepcion_da_el_encabezado_y_una_linea_por_tarja()
        {
            Recibir("9105", 3);

            var datos = new Recepcion().ObtenerDatosRecepcion(new ObtenerDatosRecepcionRequest { Cod_Tem = "9105", Id_Planta = Planta, NumRecep = 1 });

            Assert.Equal(555, datos.GuiaProductor);
            Assert.Equal("Fundo Uno", datos.Nom_Predio);
            Assert.Equal("Ciruela", datos.Des_Especie);
            Assert.Equal(3, datos.CantidadBultos);
            // Sorted because the test does not depend on the detail order.
            Assert.Equal(new[] { "0000000001", "0000000002", "0000000003" }, datos.listaDetalle.Select(l => l.Id_Tarja).OrderBy(t => t));
        }

        [Fact]
        public void ActualizarPesosTarjaDetalle_reparte_el_neto_sin_tara_entre_los_envases()
        {
            Recibir("9106", 3);

            var respuesta = new Recepcion().ActualizarPesosTarjaDetalle(new ActualizarPesosTarjaDetalleRequest {
                NumRecep = 1, Cod_Tem = "9106", Id_Planta = Planta, Cod_Envase = "EN9106", Peso_Entrada = 1000, Peso_Salida = 100, Cantidad = 3 });

            Assert.True(respuesta.Realizado);
            var datos = new Recepcion().ObtenerDatosRecepcion(new ObtenerDatosRecepcionRequest { Cod_Tem = "9106", Id_Planta = Planta, NumRecep = 1 });
            // Entry 1000 minus exit 100 leaves 900, which is 300 gross for each of 3 bins. The
            // expected net is 290 per bin, and the header total is 3 × 290 = 870.
            Assert.All(datos.listaDetalle, l => { Assert.Equal(290, l.Peso_Neto); Assert.Equal(300, l.Peso_Bruto); });
            Assert.Equal(100, datos.PesoSalida);
            Assert.Equal(870m, Convert.ToDecimal(Escalar("SELECT Total_Kilos FROM Enc_Recep WHERE Cod_Tem = '9106'")));
        }

        [Fact]
        public void Recepcion_guarda_y_consulta_textos_con_apostrofo()
        {
            // A season code with an apostrophe. Product and container codes also carry one and are
            // inserted with the quote doubled inside the SQL literal.
            const string temporada = "91'08";
            Ejecutar("INSERT INTO Producto VALUES ('PR''9108', 'Ciruela seca', 'ES9108', 1); INSERT INTO Envase VALUES ('EN''9108', 'Bin', 10)");

            // Recibir seeds masters under 9108, while the request uses the quoted season and
            // product plus a name with an apostrophe.
            var respuesta = Recibir("9108", 2, cambiar: r => { r.Cod_Tem = temporada; r.Cod_Producto = "PR'9108"; r.Nom_Chofer = "Pedro O'Higgins"; });
            var pesos = new Recepcion().ActualizarPesosTarjaDetalle(new ActualizarPesosTarjaDetalleRequest {
                NumRecep = 1, Cod_Tem = temporada, Id_Planta = Planta, Cod_Envase = "EN'9108", Peso_Entrada = 1000, Peso_Salida = 400, Cantidad = 2 });

            Assert.True(respuesta.Realizado, respuesta.MensajeSalida);
            Assert.True(pesos.Realizado);
            Assert.Equal(1, Assert.Single(new Recepcion().ListadoPrincipalRecepcion(new ListadoPrincipalRecepcionRequest { Cod_Tem = temporada, Id_Planta = Planta }).lista).Num_Recep);
            var datos = new Recepcion().ObtenerDatosRecepcion(new ObtenerDatosRecepcionRequest { Cod_Tem = temporada, Id_Planta = Planta, NumRecep = 1 });
            Assert.Equal("Pedro O'Higgins", datos.Nom_Chofer);
            Assert.Equal(2, datos.listaDetalle.Count);
            // 1000 − 400 = 600 split over 2 bins gives 300 gross each, and 290 net is expected.
            Assert.All(datos.listaDetalle, l => Assert.Equal(290, l.Peso_Neto));
        }

        [Fact]
        public void ImprimirEtiquetaTarja_envia_a_la_impresora_de_caja_la_etiqueta_de_la_tarja()
        {
            TcpListener oyente = new TcpListener(IPAddress.Loopback, 0);
            oyente.Start();
            try
            {
                // Registers a CAJA label printer at the loopback address on the listener's port,
                // so the label reaches this test.
                Ejecutar($"INSERT INTO PC_Etiquetadora VALUES ('127.0.0.1', {((IPEndPoint)oyente.LocalEndpoint).Port}, 'CAJA', 'RED')");
                // Creates tag 0000000001 under a quoted season, so the label lookup must cope with
                // the apostrophe.
                Recibir("9107", 1, cambiar: r => r.Cod_Tem = "91'07");

                var respuesta = new Recepcion().ImprimirEtiquetaTarja(new ImprimirEtiquetaTarjaRequest {
                    Productor = "Agrícola A", Variedad = "D'Agen", Producto = "Ciruela seca", Peso = 290, Tarja = "0000000001", Fecha = "14/12/2026",
                    Cod_Productor = "PA9107", Nom_ClienteInt = "Cliente interno", TotalBins = "1", Num_Lote = 1, Cod_Tem = "91'07", Id_Planta = Planta });

                Assert.True(respuesta.Realizado);
                string etiqueta = Etiqueta(oyente);
                // The label must be ZPL, starting with ^XA and carrying the tag number as field
                // data and the state line.
                Assert.StartsWith("^XA", etiqueta);
                Assert.Contains("^FD0000000001^FS", etiqueta);
                Assert.Contains("ESTADO: Seca", etiqueta);
            }
            finally
            {
                oyente.Stop();
            }
        }

        [Fact]
        public void ImprimirEtiquetaZPL_entrega_la_etiqueta_y_avisa_cuando_nadie_escucha()
        {
            TcpListener oyente = new TcpListener(IPAddress.Loopback, 0);
            oyente.Start();
            // Port 0 lets the system pick a free port.
            int puerto = ((IPEndPoint)oyente.LocalEndpoint).Port;
            ImprimirEtiquetaZPLRequest request = new ImprimirEtiquetaZPLRequest { IpImpresora = "127.0.0.1", PuertoImpresora = puerto, ZplEtiqueta = "^XA^FDHola^FS^XZ" };

            Assert.True(new Impresion().ImprimirEtiquetaZPL(request).realizado);
            Assert.Equal("^XA^FDHola^FS^XZ", Etiqueta(oyente).Trim());
            // After Stop nothing listens on the port, so the second print must fail and report an
            // error.
            oyente.Stop();

            var sinImpresora = new Impresion().ImprimirEtiquetaZPL(request);
            Assert.False(sinImpresora.realizado);
            Assert.Equal("Se produjo un error al imprimir", sinImpresora.mensaje);
        }
    }
}
