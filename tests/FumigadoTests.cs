/*
 * Exercises the fumigation service. Fumigacion opens fumigation 1 in chamber BBk and creates tags
 * in warehouse BAk, each with a lot row for reception 5. Insertar adds one tag to that fumigation,
 * which moves the tag into the chamber. The listing and lookup tests then read back the detail
 * rows, the open headers, and which tags of a drying process or reception are still unfumigated.
 */
using System;
using System.Linq;
using VelviTra.Servicios;
using Xunit;
using static VelviTra.Tests.BaseDatos;

namespace VelviTra.Tests
{
    public class FumigadoTests
    {
        /// <summary>An open fumigation 1 of season k in chamber BBk, and in-stock tags of reception 5 in warehouse BAk.</summary>
        static void Fumigacion(string k, params string[] tarjas)
        {
            Maestros(k);
            // Cerrado = 0 keeps fumigation 1 open. Chamber BBk is the warehouse tags are expected
            // to move into.
            Ejecutar($@"INSERT INTO Enc_FumigadoValbi (Num_Fumigado, Cod_Tem, Id_Planta, Cod_Camara, Fecha_Inicio, Hora_Inicio, Orden_Trabajo, Agente, Dosis, Cod_ClienteInt, Cerrado)
                VALUES (1, '{k}', '{Planta}', 'BB{k}', '12/14/2026', '09:00', 55, 'Fosfina', 3, 'CI{k}', 0)");
            for (int i = 0; i < tarjas.Length; i++)
            {
                // Tag i gets 100 × (i + 1) net kilos (100, 200, …), so tests can tell tags apart
                // by weight.
                Tarja(k, tarjas[i], 100 * (i + 1), envases: 2);
                // The lot row places every tag in lot 5 of reception type RE. The insertion test
                // expects lot 5 to be copied into the fumigation detail.
                Ejecutar($"INSERT INTO Prod_Lotes VALUES ('{tarjas[i]}', 5, 1, '{k}', '{Planta}', 'RE')");
            }
        }

        static ResponseInsertarDetalle Insertar(string k, string tarja)
        {
            return new Fumigado().InsertarDetalle(new InsertarDetalleRequest { Cod_Tem = k, Id_Planta = Planta, Num_Fumigado = 1, Id_Tarja = tarja });
        }

        [Fact]
        public void InsertarDetalle_lleva_la_tarja_a_la_camara_y_guarda_su_origen()
        {
            Fumigacion("9301", "F930101");

            var respuesta = Insertar("9301", "F930101");

            Assert.True(respuesta.Realizado, respuesta.MensajeSalida);
            // The tag's warehouse must become the chamber. The detail keeps destination, origin
            // warehouse, origin state and lot, so the move can be traced.
            Assert.Equal("BB9301", Escalar("SELECT Cod_Bodega FROM Tarjas WHERE Id_Tarja = 'F930101'"));
            Assert.Equal(new object[] { "BB9301", "BA9301", "ES9301", 5m }, Fila("SELECT Bod_Destino, Bod_Origen, Estado_Origen, Num_Lote FROM Det_FumigadoValbi WHERE Id_Tarja = 'F930101'"));
        }

        [Fact]
        public void InsertarDetalle_rechaza_una_tarja_que_no_esta_en_la_planta()
        {
            // No tags are created, so F930299 does not exist in the plant.
            Fumigacion("9302");

            var respuesta = Insertar("9302", "F930299");

            Assert.False(respuesta.Realizado);
            Assert.Equal("La Tarja F930299 no se encuentra en la planta", respuesta.MensajeSalida);
        }

        [Fact]
        public void ListadoTarjasVaciadasFumigado_lista_las_tarjas_de_la_fumigacion()
        {
            Fumigacion("9303", "F930301", "F930302");
            Insertar("9303", "F930301");
            Insertar("9303", "F930302");

            // The request carries only season and fumigation number, with no plant.
            var lista = new Fumigado().ListadoTarjasVaciadasFumigado(new ListadoTarjasVaciadasFumigadoRequest { Cod_Tem = "9303", Num_Fumigado = 1 });

            // Sorted before comparing because the test does not depend on the listing's order.
            Assert.Equal(new[] { "F930301", "F930302" }, lista.lista.Select(t => t.Id_Tarja).OrderBy(t => t));
            Assert.All(lista.lista, t => Assert.Equal("Bodega A", t.Des_Bodega));
            // The second tag was created with 200 net kilos.
            Assert.Equal(200m, lista.lista.Single(t => t.Id_Tarja == "F930302").Peso_Neto);
        }

        [Fact]
        public void ListadoPrincipalFumigado_cuenta_las_tarjas_y_los_kilos_de_cada_fumigacion_abierta()
        {
            Fumigacion("9304", "F930401", "F930402");
            Insertar("9304", "F930401");
            Insertar("9304", "F930402");
            // Fumigation 2 is closed (Cerrado = 1) and must be left out.
            Ejecutar($"INSERT INTO Enc_FumigadoValbi (Num_Fumigado, Cod_Tem, Id_Planta, Cod_Camara, Fecha_Inicio, Orden_Trabajo, Dosis, Cerrado) VALUES (2, '9304', '{Planta}', 'BB9304', '12/15/2026', 56, 3, 1)");
            // Fumigation 3 has Cerrado NULL and is still expected in the list, so a NULL flag
            // counts as open.
            Ejecutar($"INSERT INTO Enc_FumigadoValbi (Num_Fumigado, Cod_Tem, Id_Planta, Cod_Camara, Fecha_Inicio, Orden_Trabajo, Dosis, Cerrado) VALUES (3, '9304', '{Planta}', 'BB9304', '12/13/2026', 57, 3, NULL)");

            var lista = new Fumigado().ListadoPrincipalFumigado(new ListadoPrincipalFumigadoRequest { Cod_Tem = "9304", Id_Planta = Planta });

            // Only fumigations 1 and 3 appear, in that order.
            Assert.Equal(new long[] { 1, 3 }, lista.lista.Select(f => f.Num_Fumigado));
            var fumigacion = lista.lista[0];
            Assert.Equal(2, fumigacion.Total_Tarjas);
            // The two tags were created with 100 and 200 net kilos and 2 containers each, and the
            // test expects 600 as the fumigation's weight.
            Assert.Equal(600m, fumigacion.Peso);
            Assert.Equal("Bodega B", fumigacion.Des_Bodega);
        }

        [Fact]
        public void ListadoTarjasaVaciarFumigadoPorTipo_lista_las_no_fumigadas_del_secado_o_de_la_recepcion()
        {
            Fumigacion("9305", "F930501", "F930502", "F930503", "F930504");
            // F930502 and F930504 are marked fumigated. F930501 and F930502 are outputs of drying
            // process SE 7, and F930503 and F930504 belong to reception 8. From each source only
            // the unfumigated tag should be offered.
            Ejecutar($@"UPDATE Tarjas SET Estado_Fumigado = 1 WHERE Id_Tarja IN ('F930502', 'F930504');
                INSERT INTO Output_Proceso VALUES ('SE', 7, 'F930501', '9305', '{Planta}');
                INSERT INTO Output_Proceso VALUES ('SE', 7, 'F930502', '9305', '{Planta}');
                INSERT INTO Det_Recep VALUES ('9305', 'F930503', 8, '{Planta}');
                INSERT INTO Det_Recep VALUES ('9305', 'F930504', 8, '{Planta}')");
            Fumigado fumigado = new Fumigado();

            var secado = fumigado.ListadoTarjasaVaciarFumigadoPorTipo(new ListadoTarjasaVaciarFumigadoPorTipoRequest { Cod_Tem = "9305", Tipo = "SE", Numero = 7 });
            var recepcion = fumigado.ListadoTarjasaVaciarFumigadoPorTipo(new ListadoTarjasaVaciarFumigadoPorTipoRequest { Cod_Tem = "9305", Tipo = "RE", Numero = 8 });

            Assert.Equal("F930501", Assert.Single(secado.lista).Id_Tarja);
            Assert.Equal("F930503", Assert.Single(recepcion.lista).Id_Tarja);
        }

        [Fact]
        public void ValidarNumeroRecepcionPorTipo_acepta_un_numero_con_tarjas_por_fumigar_y_no_otro()
        {
            Fumigacion("9306", "F930601");
            // Reception 8 gets an unfumigated tag. Reception 9 has none and must be rejected.
            Ejecutar($"INSERT INTO Det_Recep VALUES ('9306', 'F930601', 8, '{Planta}')");
            Fumigado fumigado = new Fumigado();

            Assert.True(fumigado.ValidarNumeroRecepcionPorTipo(new ValidarNumeroRecepcionPorTipoRequest { Cod_Tem = "9306", Tipo = "RE", Numero = 8 }).Valido);
            var sinTarjas = fumigado.ValidarNumeroRecepcionPorTipo(new ValidarNumeroRecepcionPorTipoRequest { Cod_Tem = "9306", Tipo = "RE", Numero = 9 });
            Assert.False(sinTarjas.Valido);
            Assert.Contains("no tiene tarjas por fumigar", sinTarjas.MensajeSalida);
        }
    }
}
