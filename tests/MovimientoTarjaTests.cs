/*
 * Exercises the tag movement service. Preparar creates the masters, a user tied to a staff member,
 * and tags in warehouse BAk. Mover moves one tag to another warehouse position: a movement number
 * of 0 opens a new movement, and a returned number adds further tags to it. The last test checks
 * the rejections in one sequence, so its order of calls matters.
 */
using System;
using System.Linq;
using VelviTra.Servicios;
using Xunit;
using static VelviTra.Tests.BaseDatos;

namespace VelviTra.Tests
{
    public class MovimientoTarjaTests
    {
        /// <summary>Masters of season k, the user Uk of staff member PEk, and in-stock tags in warehouse BAk.</summary>
        static void Preparar(string k, params string[] tarjas)
        {
            Maestros(k);
            // User Uk belongs to staff member PEk. The movement header is expected to record PEk,
            // and the listing is expected to show that person's name.
            Ejecutar($"INSERT INTO Personal VALUES ('PE{k}', 'Juan Pérez'); INSERT INTO Usuarios VALUES ('U{k}', 'PE{k}')");
            foreach (string tarja in tarjas)
                Tarja(k, tarja, 30, envases: 10);
        }

        /// <summary>
        /// The destination warehouse code is the prefix plus k, with BB by default. Banda, piso and
        /// altura give the position inside it. Movement 0 asks for a new movement number.
        /// </summary>
        static ResponseMoverTarja Mover(string k, string tarja, long movimiento, string bodega = "BB", int banda = 0, int piso = 0, int altura = 0)
        {
            return new MovimientoTarja().MoverTarja(new MoverTarjaRequest {
                Cod_Tem = k, Id_Planta = Planta, Id_Tarja = tarja, Nro_MovimientoTarja = movimiento, CodBodegaDestino = bodega + k,
                CodUsuario = "U" + k, Equipo = "PDA-07", Banda = banda, Piso = piso, Altura = altura });
        }

        [Fact]
        public void MoverTarja_con_numero_cero_crea_el_movimiento_y_cambia_la_tarja_de_bodega()
        {
            Preparar("9501", "M950101");

            var respuesta = Mover("9501", "M950101", 0, banda: 2, piso: 1, altura: 3);

            Assert.True(respuesta.Realizado, respuesta.MensajeSalida);
            Assert.True(respuesta.Nro_MovimientoTarjaCreado > 0);
            // Banda, piso and altura are expected in Bod_Calle, Bod_Profundidad and Bod_Altura.
            // Numbers 2, 1, 3 come back in that order.
            Assert.Equal(new object[] { "BB9501", 2, 1, 3 }, Fila("SELECT Cod_Bodega, Bod_Calle, Bod_Profundidad, Bod_Altura FROM Tarjas WHERE Id_Tarja = 'M950101'"));
            Assert.Equal(new object[] { "PE9501", "PDA-07" }, Fila($"SELECT Cod_Persona, Nombre_Pc FROM Enc_MovimientoTarja WHERE Nro_MovimientoTarja = {respuesta.Nro_MovimientoTarjaCreado}"));
            // The detail keeps the tag's warehouse before the move, BA9501.
            Assert.Equal("BA9501", Escalar($"SELECT Bodega_Origen FROM Det_MovimientoTarja WHERE Nro_MovimientoTarja = {respuesta.Nro_MovimientoTarjaCreado}"));
        }

        [Fact]
        public void ListadoTarjasMovidas_lista_las_tarjas_que_se_sumaron_al_movimiento()
        {
            Preparar("9502", "M950201", "M950202");
            long numero = Mover("9502", "M950201", 0).Nro_MovimientoTarjaCreado;
            // Passing the number from the first move adds the second tag to the same movement, and
            // the response echoes that number.
            var segunda = Mover("9502", "M950202", numero);

            var lista = new MovimientoTarja().ListadoTarjasMovidas(new ListadoTarjasMovidasRequest { Nro_MovimientoTarja = numero });

            Assert.Equal(numero, segunda.Nro_MovimientoTarjaCreado);
            Assert.Equal(new[] { "M950201", "M950202" }, lista.lista.Select(t => t.Id_Tarja));
            // Both tags were created in BA with 30 kilos.
            Assert.All(lista.lista, t => { Assert.Equal("Bodega A", t.Des_BodegaOrigen); Assert.Equal(30m, t.Kilos); });
        }

        [Fact]
        public void ListadoPrincipalMovimientoTarja_muestra_quien_movio_desde_que_equipo_y_a_que_bodega()
        {
            Preparar("9503", "M950301");
            long numero = Mover("9503", "M950301", 0).Nro_MovimientoTarjaCreado;

            var lista = new MovimientoTarja().ListadoPrincipalMovimientoTarja(new ListadoPrincipalMovimientoTarjaRequest { Cod_Tem = "9503", Id_Planta = Planta });

            var movimiento = Assert.Single(lista.lista);
            Assert.Equal(numero, movimiento.Nro_MovimientoTarja);
            Assert.Equal("Juan Pérez", movimiento.Des_Responsable);
            Assert.Equal("PDA-07", movimiento.Equipo);
            Assert.Equal("Bodega B", movimiento.Des_BodegaDestino);
        }

        [Fact]
        public void MoverTarja_rechaza_la_misma_bodega_una_posicion_ocupada_una_tarja_repetida_una_de_otra_planta_y_un_movimiento_desconocido()
        {
            Preparar("9504", "M950401", "M950402", "M950403", "M950404");
            // M950403 occupies position 1/1/1 of BB9504, so a move to that position must be
            // refused.
            Ejecutar("UPDATE Tarjas SET Cod_Bodega = 'BB9504', Bod_Calle = 1, Bod_Profundidad = 1, Bod_Altura = 1 WHERE Id_Tarja = 'M950403'");
            // M950404 now belongs to another plant.
            Ejecutar("UPDATE Tarjas SET Id_Planta = 'PL2', Id_Planta_Actual = 'PL2' WHERE Id_Tarja = 'M950404'");

            // The tag is already in BA, so moving it to BA is refused.
            Assert.Equal("La Tarja M950401 ya se encuentra en la bodega seleccionada", Mover("9504", "M950401", 0, "BA").MensajeSalida);
            Assert.EndsWith("de la bodega BB9504 está ocupada", Mover("9504", "M950401", 0, banda: 1, piso: 1, altura: 1).MensajeSalida);
            // Only this move succeeds, and the tag ends up in BB9504. The next call sends it back
            // to BA under the same number, so only the duplicate check can refuse it.
            long numero = Mover("9504", "M950401", 0).Nro_MovimientoTarjaCreado;
            Assert.Equal("La Tarja M950401 ya fué ingresada en este numero de movimiento", Mover("9504", "M950401", numero, "BA").MensajeSalida);
            Assert.Equal("El número de movimiento enviado : 999999 no es válido", Mover("9504", "M950402", 999999).MensajeSalida);
            Assert.Equal("La Tarja M950404 no se encuentra en la planta", Mover("9504", "M950404", 0).MensajeSalida);
            // The refused tag from the other plant leaves no movement detail.
            Assert.Equal(0, Convert.ToInt32(Escalar("SELECT count(*) FROM Det_MovimientoTarja WHERE Id_Tarja = 'M950404'")));
        }
    }
}
