using System;
using System.Linq;
using VelviTra.Servicios;
using Xunit;
using static VelviTra.Tests.BaseDatos;

namespace VelviTra.Tests
{
    public class ProcesoTests
    {
        static ResponseVaciarTarja Vaciar(string k, string tarja, string[] excluir = null)
        {
            // ValidaTarja is true, so the tag's stock, exclusion and client checks apply. Excluir
            // lists tags the caller refuses.
            return new Vaciado().VaciarTarja(new VaciarTarjaRequest {
                ValidaTarja = true, xtarja = tarja, xfecha = "2026-12-14", xhora = "10:45", xfechaproc = "2026-12-14", Cod_Tem = k, Id_Planta = Planta,
                TipoProceso = "SE", ClienteInterno = "CI" + k, Excluir = excluir, NumProceso = 1, Id_Linea = 3 });
        }

        static string Dato(string sql)
        {
            // Converts to string so a comparison does not depend on the column's database type.
            return Convert.ToString(Escalar(sql));
        }

        [Fact]
        public void ListadoPrincipalProceso_lista_los_procesos_abiertos_del_tipo_mas_nuevos_primero()
        {
            // Process 3 is closed (last column 1) and process 4 is another type, so only SE 1 and
            // SE 2 remain. Process 2 has the later date and must come first.
            Ejecutar($@"INSERT INTO Enc_Proceso VALUES ('SE', 1, '9201', '{Planta}', '20261214', '10:30', 'C1', 'CI9201', 11, 1, 0);
                INSERT INTO Enc_Proceso VALUES ('SE', 2, '9201', '{Planta}', '20261215', '08:00', 'C2', 'CI9201', 12, 1, 0);
                INSERT INTO Enc_Proceso VALUES ('SE', 3, '9201', '{Planta}', '20261216', '08:00', 'C2', 'CI9201', 13, 1, 1);
                INSERT INTO Enc_Proceso VALUES ('PR', 4, '9201', '{Planta}', '20261216', '08:00', 'C2', 'CI9201', 14, 1, 0)");

            var lista = new Listado().ListadoPrincipalProceso(new ListadoPrincipalProcesoRequest { Cod_Tem = "9201", Id_Planta = Planta, Tipo_Proceso = "SE" });

            Assert.True(lista.Valido);
            Assert.Equal(new long[] { 2, 1 }, lista.lista.Select(p => p.Num_Proceso));
            // Process 1 was inserted with lot 11 in the ninth column.
            Assert.Equal(11, lista.lista[1].Num_Lote);
        }

        [Fact]
        public void ListadoTarjasVaciadasProceso_lista_las_tarjas_de_entrada_del_proceso()
        {
            Maestros("9202");
            // Both tags are marked with final process SE. Only V920201 is an input of process 1;
            // V920202 belongs to process 2.
            Tarja("9202", "V920201", 300, productor: "PB", final: "SE");
            Tarja("9202", "V920202", 200, final: "SE");
            Ejecutar($@"INSERT INTO Input_Proceso VALUES ('SE', 1, 'V920201', '9202', '{Planta}', '20261214', '10:00', 1);
                INSERT INTO Input_Proceso VALUES ('SE', 2, 'V920202', '9202', '{Planta}', '20261214', '10:00', 1)");

            var lista = new Listado().ListadoTarjasVaciadasProceso(new ListadoTarjasVaciadasProcesoRequest { Cod_Tem = "9202", Id_Planta = Planta, Tipo_Proceso = "SE", Num_Proceso = 1 });

            var tarja = Assert.Single(lista.lista);
            Assert.Equal("V920201", tarja.Id_Tarja);
            // Producer PB should resolve to the name the masters give it.
            Assert.Equal("Agrícola B", tarja.Nom_Productor);
            Assert.Equal(300, tarja.Peso_Neto);
        }

        [Fact]
        public void VaciarTarja_registra_la_entrada_y_saca_la_tarja_de_stock()
        {
            Maestros("9203");
            Tarja("9203", "V920301", 300);

            var respuesta = Vaciar("9203", "V920301");

            Assert.True(respuesta.Realizado, respuesta.MensajeSalida);
            Assert.Equal("3", Dato("SELECT Id_Linea FROM Input_Proceso WHERE Cod_Tem = '9203' AND Num_Proceso = 1 AND Id_Tarja = 'V920301'"));
            // Emptying the tag sets its final process to SE 1, taking it out of stock.
            Assert.Equal(new object[] { "SE", 1m }, Fila("SELECT Tip_Proc_Final, Num_Proc_Final FROM Tarjas WHERE Cod_Tem = '9203'"));
        }

        [Fact]
        public void VaciarTarja_rechaza_tarjas_fuera_de_stock_excluidas_o_de_otro_cliente()
        {
            Maestros("9204");
            Ejecutar("INSERT INTO Cliente_Interno VALUES ('CX9204', 'Otro cliente')");
            // V920401 already has a final process. V920402 is excluded by the request, and V920403
            // belongs to internal client CX9204 instead of CI9204.
            Tarja("9204", "V920401", 100, final: "SE");
            Tarja("9204", "V920402", 100);
            Tarja("9204", "V920403", 100, cliente: "CX");

            Assert.Equal("La Tarja V920401 no se encuentra en stock", Vaciar("9204", "V920401").MensajeSalida);
            Assert.Contains("excluida", Vaciar("9204", "V920402", new[] { "V920402" }).MensajeSalida);
            Assert.Contains("no pertenece al cliente interno", Vaciar("9204", "V920403").MensajeSalida);
            // None of the three refused tags may leave an input row.
            Assert.Equal("0", Dato("SELECT count(*) FROM Input_Proceso WHERE Cod_Tem = '9204'"));
        }

        [Fact]
        public void VaciarTarja_reparte_productores_y_lotes_de_la_salida_por_los_kilos_vaciados()
        {
            Maestros("9205");
            Tarja("9205", "V920501", 400, productor: "PB");
            Tarja("9205", "V920502", 300, envases: 2);
            // V920599 has 0 kilos and, through Output_Proceso below, is the output tag of process
            // SE 1 that receives the split.
            Tarja("9205", "V920599", 0, productor: "PB");
            // V920501 comes from producer PB and lot 12; V920502 from producer PA and lot 11 and
            // has 2 containers.
            Ejecutar($@"INSERT INTO Prod_Tarja VALUES ('V920501', 'PB9205', 1, '9205', '{Planta}');
                INSERT INTO Prod_Tarja VALUES ('V920502', 'PA9205', 1, '9205', '{Planta}');
                INSERT INTO Prod_Lotes VALUES ('V920501', 12, 1, '9205', '{Planta}', 'RE');
                INSERT INTO Prod_Lotes VALUES ('V920502', 11, 1, '9205', '{Planta}', 'RE');
                INSERT INTO Output_Proceso VALUES ('SE', 1, 'V920599', '9205', '{Planta}')");

            Assert.True(Vaciar("9205", "V920501").Realizado);
            Assert.True(Vaciar("9205", "V920502").Realizado);

            // Producer PA and lot 11 are expected at 0.6, and producer PB and lot 12 at 0.4.
            Assert.Equal(0.6m, Convert.ToDecimal(Escalar("SELECT Porc_Prod FROM Prod_Tarja WHERE Id_Tarja = 'V920599' AND Cod_Productor = 'PA9205'")));
            Assert.Equal(0.4m, Convert.ToDecimal(Escalar("SELECT Porc_Prod FROM Prod_Tarja WHERE Id_Tarja = 'V920599' AND Cod_Productor = 'PB9205'")));
            Assert.Equal(0.6m, Convert.ToDecimal(Escalar("SELECT Porc_Lote FROM Prod_Lotes WHERE Id_Tarja = 'V920599' AND Num_Recep = 11")));
            Assert.Equal(0.4m, Convert.ToDecimal(Escalar("SELECT Porc_Lote FROM Prod_Lotes WHERE Id_Tarja = 'V920599' AND Num_Recep = 12")));
            // The producer with the larger share, PA, becomes the output tag's producer.
            Assert.Equal("PA9205", Dato("SELECT Cod_Productor FROM Tarjas WHERE Id_Tarja = 'V920599'"));
        }
    }
}
