/*
 * Exercises the packing-list and dispatch services against the shared test database from
 * BaseDatos. Every test seeds its own rows under a distinct season code k, so tests do not
 * collide. Preparar seeds the masters, packing list 1, sales order 50, dispatch 1 and in-stock
 * tags. Cargar loads a tag onto packing list 1, and Despachar then moves it from that packing list
 * into dispatch 1. Despachar is rejected unless Cargar ran first for the same tag, so tests call
 * them in that order. Foto stores container photos for dispatch 1.
 */
using System;
using System.Linq;
using System.Text;
using VelviTra.Servicios;
using Xunit;
using static VelviTra.Tests.BaseDatos;

namespace VelviTra.Tests
{
    public class DespachoTests
    {
        /// <summary>
        /// Packing list 1 of season k (shipment EMBk, client CLk, internal client CIk), its sales order 50 for product PRk in
        /// container ENk with the given inspection condition, dispatch 1, and in-stock tags of that condition.
        /// </summary>
        static void Preparar(string k, int condicion, params string[] tarjas)
        {
            // Maestros creates the season's master rows, and the inserts below refer to their
            // codes, so it must run first.
            Maestros(k);
            // The order's inspection condition is the condicion argument, and the tags created
            // below get the same value, so a tag matches the order unless a test changes it later.
            // Cerrado = 0 leaves both the packing list and the dispatch open.
            Ejecutar($@"INSERT INTO Clientes VALUES ('CL{k}', 'Importadora');
                INSERT INTO Packing_List (Num_Plist, Cod_Tem, Id_Planta, Nro_Embarque, Fecha, Cod_Cliente, Cod_ClienteInt, Cerrado) VALUES (1, '{k}', '{Planta}', 'EMB{k}', '20261214', 'CL{k}', 'CI{k}', 0);
                INSERT INTO Enc_OrdenPedido VALUES (50, '{k}', 'EMB{k}', 'CL{k}', 'CI{k}', {condicion});
                INSERT INTO Det_OrdenPedido VALUES (50, '{k}', 'PR{k}', 'EN{k}', '{Planta}');
                INSERT INTO Enc_Despacho (Num_Despacho, Cod_Tem, Id_Planta, Fecha, Num_Guia, Contenedor, Cod_Cliente, Cod_ClienteInt, Cod_TipoContenedor, Cerrado)
                    VALUES (1, '{k}', '{Planta}', '20261214', 77, 'MSCU1234567', 'CL{k}', 'CI{k}', 'TC{k}', 0)");
            // Each tag gets 20 kilos, 50 containers and the order's inspection condition. The
            // listing test checks the 50 containers.
            foreach (string tarja in tarjas)
                Tarja(k, tarja, 20, envases: 50, inspeccion: condicion);
        }

        /// <summary>
        /// Always targets packing list 1 of season k in the test plant, the one Preparar created.
        /// </summary>
        static ResponseVaciadarTarjaPackingList Cargar(string k, string tarja)
        {
            return new PackingList().VaciadarTarjaPackingList(new VaciadarTarjaPackingListRequest { Cod_Tem = k, Id_Planta = Planta, Id_Tarja = tarja, Num_Plist = 1 });
        }

        static ResponseVaciarTarjaDespacho Despachar(string k, string tarja)
        {
            // Area A1 is read back from Det_Despacho by the dispatch test.
            return new Despacho().VaciarTarjaDespacho(new VaciarTarjaDespachoRequest { Cod_Tem = k, Id_Planta = Planta, Id_Tarja = tarja, Num_Plist = 1, Num_Despacho = 1, Cod_AreaContenedor = "A1" });
        }

        static ResponseActualizarFotoContenedorDespacho Foto(string k, string codigo, string foto)
        {
            // Uses container type TCk, the type Preparar put on the dispatch header, so photo
            // kinds linked to TCk apply.
            return new Despacho().ActualizarFotoContenedorDespacho(new ActualizarFotoContenedorDespachoRequest {
                Cod_Tem = k, Id_Planta = Planta, Num_Despacho = 1, Cod_TipoContenedor = "TC" + k, Cod_FotoContenedor = codigo, Foto = foto });
        }

        [Fact]
        public void VaciadarTarjaPackingList_carga_la_tarja_y_la_liga_al_pedido()
        {
            Preparar("9401", 1, "D940101");

            var respuesta = Cargar("9401", "D940101");

            Assert.True(respuesta.Realizado, respuesta.MensajeSalida);
            Assert.Equal(1, Convert.ToInt32(Escalar("SELECT count(*) FROM Det_PackingList WHERE Cod_Tem = '9401' AND Num_PList = 1 AND Id_Tarja = 'D940101'")));
            // Loading sets Num_Proc_Final to -1 and copies the packing list's shipment number
            // EMB9401 into Orden_Venta. Numeric columns come back as decimal, hence -1m.
            Assert.Equal(new object[] { -1m, "EMB9401" }, Fila("SELECT Num_Proc_Final, Orden_Venta FROM Tarjas WHERE Id_Tarja = 'D940101'"));
            // The tag is linked to sales order 50 through Nro_Negocio.
            Assert.Equal(50m, Escalar("SELECT Nro_Negocio FROM Det_OrdenPedidoTarjas WHERE Id_Tarja = 'D940101'"));
        }

        [Fact]
        public void VaciadarTarjaPackingList_rechaza_tarjas_que_no_calzan_con_el_pedido()
        {
            Preparar("9402", 1, "D940201", "D940202");
            // Tag D940201 gets inspection state 2 while the order has 1. Tag D940202 gets product
            // PX9402, which is not on the order detail. Each tag should hit a different rejection.
            Ejecutar("UPDATE Tarjas SET Estado_Inspeccion = 2 WHERE Id_Tarja = 'D940201'; INSERT INTO Producto VALUES ('PX9402', 'Otro', 'ES9402', 1); UPDATE Tarjas SET Cod_Producto = 'PX9402' WHERE Id_Tarja = 'D940202'");

            Assert.StartsWith("La condición SAG de la orden de Pedido", Cargar("9402", "D940201").MensajeSalida);
            Assert.EndsWith("no corresponde al definido en el pedido", Cargar("9402", "D940202").MensajeSalida);
            // Neither rejected tag may leave a packing-list row.
            Assert.Equal(0, Convert.ToInt32(Escalar("SELECT count(*) FROM Det_PackingList WHERE Cod_Tem = '9402'")));
        }

        [Fact]
        public void ListadoPrincipalPackingList_lista_las_abiertas()
        {
            Preparar("9403", 1);
            // Packing list 2 is closed (Cerrado = 1), so only packing list 1 should be listed.
            Ejecutar($"INSERT INTO Packing_List (Num_Plist, Cod_Tem, Id_Planta, Nro_Embarque, Cerrado) VALUES (2, '9403', '{Planta}', 'EMB2', 1)");

            var lista = new PackingList().ListadoPrincipalPackingList(new ListadoPrincipalPackingListRequest { Cod_Tem = "9403", Id_Planta = Planta });

            var packing = Assert.Single(lista.lista);
            Assert.Equal(1, packing.Num_Plist);
            Assert.Equal("EMB9403", packing.Nro_Embarque);
        }

        [Fact]
        public void ListadoTarjasVaciadasPackingList_lista_las_tarjas_cargadas()
        {
            Preparar("9404", 1, "D940401", "D940402");
            Cargar("9404", "D940401");
            Cargar("9404", "D940402");

            var lista = new PackingList().ListadoTarjasVaciadasPackingList(new ListadoTarjasVaciadasPackingListRequest { Cod_Tem = "9404", Id_Planta = Planta, Num_Plist = 1 });

            // The tag loaded last comes first: D940402 was loaded after D940401.
            Assert.Equal(new[] { "D940402", "D940401" }, lista.lista.Select(t => t.Id_Tarja));
            Assert.All(lista.lista, t => Assert.Equal(50, t.Num_Envases));
        }

        [Fact]
        public void VaciarTarjaDespacho_despacha_la_tarja_del_packing_list()
        {
            Preparar("9405", 1, "D940501");
            Cargar("9405", "D940501");

            var respuesta = Despachar("9405", "D940501");

            Assert.True(respuesta.Realizado);
            Assert.Equal("Vaciado Despacho realizado con éxito", respuesta.MensajeSalida);
            // Under condition 1 no SAG number is assigned, so it stays 0.
            Assert.Equal(0, respuesta.Num_DespSAG);
            // The tag's final process becomes DE with dispatch number 1, and the packing list
            // header records dispatch 1 in Num_Desp.
            Assert.Equal(new object[] { "DE", 1m }, Fila("SELECT Tip_Proc_Final, Num_Proc_Final FROM Tarjas WHERE Id_Tarja = 'D940501'"));
            Assert.Equal(1m, Escalar("SELECT Num_Desp FROM Packing_List WHERE Cod_Tem = '9405'"));
            Assert.Equal("A1", Escalar("SELECT Cod_AreaContenedor FROM Det_Despacho WHERE Id_Tarja = 'D940501'"));
        }

        [Fact]
        public void VaciarTarjaDespacho_rechaza_una_tarja_que_no_esta_en_el_packing_list()
        {
            // Cargar is not called, so the tag never reaches the packing list and the dispatch
            // must be refused.
            Preparar("9406", 1, "D940601");

            var respuesta = Despachar("9406", "D940601");

            Assert.False(respuesta.Realizado);
            Assert.Equal("La Tarja D940601 no se encuentra en el packing list N°: 1", respuesta.MensajeSalida);
        }

        [Fact]
        public void VaciarTarjaDespacho_da_un_numero_SAG_por_despacho_con_condicion_2()
        {
            // With condition 2, the first dispatched tag obtains SAG number 1. The second tag on
            // the same dispatch reuses it rather than taking 2, and the number is stored on the
            // dispatch header.
            Preparar("9407", 2, "D940701", "D940702");
            Cargar("9407", "D940701");
            Cargar("9407", "D940702");

            long primero = Despachar("9407", "D940701").Num_DespSAG;
            long segundo = Despachar("9407", "D940702").Num_DespSAG;

            Assert.Equal(1, primero);
            Assert.Equal(primero, segundo);
            Assert.Equal(1m, Escalar("SELECT Num_SAG FROM Enc_Despacho WHERE Cod_Tem = '9407'"));
        }

        [Fact]
        public void ListadoPrincipalDespacho_lista_los_abiertos_con_sus_nombres()
        {
            Preparar("9408", 1);
            // Gives TC9408 the name checked below. The client name comes from the Clientes row
            // Preparar inserted.
            Ejecutar("INSERT INTO Tipo_Contenedor VALUES ('TC9408', 'Contenedor 40 HC')");

            var lista = new Despacho().ListadoPrincipalDespacho(new ListadoPrincipalDespachoRequest { Cod_Tem = "9408", Id_Planta = Planta });

            var despacho = Assert.Single(lista.lista);
            Assert.Equal(1, despacho.Num_Despacho);
            Assert.Equal("Importadora", despacho.Nom_Cliente);
            Assert.Equal("Contenedor 40 HC", despacho.Nom_TipoContenedor);
        }

        [Fact]
        public void ListadoTarjasVaciadasDespacho_lista_las_tarjas_despachadas()
        {
            Preparar("9409", 1, "D940901");
            Cargar("9409", "D940901");
            Despachar("9409", "D940901");

            var lista = new Despacho().ListadoTarjasVaciadasDespacho(new ListadoTarjasVaciadasDespachoRequest { Cod_Tem = "9409", Id_Planta = Planta, Num_Despacho = 1 });

            var tarja = Assert.Single(lista.lista);
            Assert.Equal("D940901", tarja.Id_Tarja);
            // The expected description is the one the season's masters give the product of the
            // dispatched tag.
            Assert.Equal("Ciruela seca", tarja.Des_Producto);
        }

        [Fact]
        public void ListadoFotosContenedorDespacho_lista_las_fotos_del_tipo_de_contenedor_con_lo_guardado()
        {
            Preparar("9410", 1);
            // Two photo kinds are linked to container type TC9410. FA9410 has 2 in its last column
            // and FB9410 has 1. The list is expected as Sello then Puerta, which follows that
            // column rather than the codes.
            Ejecutar(@"INSERT INTO Fotos_Contenedor VALUES ('FA9410', 'Puerta', 2); INSERT INTO Fotos_Contenedor VALUES ('FB9410', 'Sello', 1);
                INSERT INTO Sn_Foto_Contenedor VALUES ('TC9410', 'FA9410'); INSERT INTO Sn_Foto_Contenedor VALUES ('TC9410', 'FB9410')");
            // Only the Puerta photo is stored. Sello must come back with a null Foto, and Puerta
            // with the stored text.
            Foto("9410", "FA9410", "imagen");

            var lista = new Despacho().ListadoFotosContenedorDespacho(new ListadoFotosContenedorDespachoRequest { Cod_Tem = "9410", Id_Planta = Planta, Num_Despacho = 1, Cod_TipoContenedor = "TC9410" });

            Assert.Equal(new[] { "Sello", "Puerta" }, lista.lista.Select(f => f.Nom_FotoContenedor));
            Assert.Null(lista.lista[0].Foto);
            Assert.Equal("imagen", lista.lista[1].Foto);
        }

        [Fact]
        public void ActualizarFotoContenedorDespacho_reemplaza_la_foto_guardada()
        {
            Preparar("9411", 1);

            // Saving the same photo code twice must replace the first photo, not add a row.
            Assert.True(Foto("9411", "FA9411", "primera").Realizado);
            Assert.True(Foto("9411", "FA9411", "segunda").Realizado);

            Assert.Equal(1, Convert.ToInt32(Escalar("SELECT count(*) FROM Det_DespachoFotosContenedor WHERE Cod_Tem = '9411'")));
            // The photo is stored as bytes, so it is read back and decoded as ASCII before
            // comparing.
            Assert.Equal("segunda", Encoding.ASCII.GetString((byte[])Escalar("SELECT Foto FROM Det_DespachoFotosContenedor WHERE Cod_Tem = '9411'")));
        }

        [Fact]
        public void ListadoTarjasPackingListSinDespacho_lista_los_packing_list_del_cliente_con_tarjas_por_despachar()
        {
            Preparar("9412", 1, "D941201", "D941202");
            Cargar("9412", "D941201");
            Despachar("9412", "D941201");
            // Packing list 2 of the same client holds D941202, which was never dispatched. Packing
            // list 1's only tag was dispatched above, so only packing list 2 should be listed.
            Ejecutar($"INSERT INTO Packing_List (Num_Plist, Cod_Tem, Id_Planta, Cod_Cliente) VALUES (2, '9412', '{Planta}', 'CL9412'); INSERT INTO Det_PackingList VALUES (2, 'D941202', '9412')");

            var lista = new Despacho().ListadoTarjasPackingListSinDespacho(new ListadoTarjasPackingListSinDespachoRequest { Cod_Tem = "9412", Id_Planta = Planta, Cod_cliente = "CL9412" });

            Assert.Equal(2, Assert.Single(lista.lista).Num_Plist);
        }
    }
}
