-- Beldebex database: the tables, views and columns that the back end reads and writes.

CREATE TABLE Tarjas (
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Fecha_Tarja datetime NOT NULL,
    Peso_Neto decimal(18,2) NOT NULL,
    Tip_Proc_Origen varchar(2) NULL,
    Num_Proc_Origen decimal(18,0) NULL,
    Tip_Proc_Final varchar(2) NULL,
    Num_Proc_Final decimal(18,0) NULL,
    Cod_Envase varchar(10) NULL,
    Num_Envases int NOT NULL,
    Bod_Altura int NULL,
    Bod_Calle int NULL,
    Bod_Profundidad int NULL,
    Estado_Control varchar(10) NULL,
    Estado_Fumigado bit NOT NULL,
    Cod_Producto varchar(10) NULL,
    Cod_Base varchar(10) NULL,
    Cod_Bodega varchar(10) NULL,
    Peso_Bruto decimal(18,2) NULL,
    Estado_Inspeccion int NULL,
    Num_Inspeccion decimal(18,0) NULL,
    Cod_Variedad varchar(10) NULL,
    Cod_Estado varchar(10) NULL,
    Tara_base decimal(18,2) NULL,
    Completo bit NULL,
    Cod_Productor varchar(10) NULL,
    Saldo bit NULL,
    Id_Planta varchar(10) NULL,
    Orden_Venta varchar(20) NULL,
    Fecha_ter datetime NULL,
    Prom_pers int NULL,
    Id_Planta_Actual varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Evento_SAGAnt varchar(10) NULL,
    Num_EventoSAGAnt decimal(18,0) NULL,
    Num_certSif decimal(18,0) NULL,
    Id_PlantaOrigen varchar(10) NULL,
    Cod_Tipo_ProcesoReserva varchar(2) NULL,
    Fecha_EventoSagAnt datetime NULL,
    PRIMARY KEY (Id_Tarja, Cod_Tem)
);

CREATE TABLE Enc_Proceso (
    Cod_Tip_Proceso varchar(2) NOT NULL,
    Num_Proceso decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Fecha_Proc datetime NOT NULL,
    H_Inicio datetime NULL,
    Num_Calibradora varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Num_Lote decimal(18,0) NOT NULL,
    TipoLote int NOT NULL,
    Cerrado bit NULL,
    PRIMARY KEY (Cod_Tip_Proceso, Num_Proceso, Cod_Tem, Id_Planta)
);

CREATE TABLE Input_Proceso (
    Cod_Tip_Proceso varchar(2) NOT NULL,
    Num_Proceso decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Fecha datetime NULL,
    Hora varchar(8) NULL,
    Id_Linea int NULL
);

CREATE TABLE Output_Proceso (
    Cod_Tip_Proceso varchar(2) NOT NULL,
    Num_Proceso decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL
);

CREATE TABLE Enc_Recep (
    Num_Recep decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Fecha datetime NOT NULL,
    Num_Guia bigint NOT NULL,
    Total_Kilos decimal(18,2) NOT NULL,
    Num_Contrato int NULL,
    Cod_Bodega varchar(10) NULL,
    Cod_Productor varchar(10) NULL,
    Cod_Predio varchar(10) NULL,
    Cod_Variedad varchar(10) NULL,
    Cod_Producto varchar(10) NULL,
    Cod_Estado varchar(10) NULL,
    kilos_guia decimal(18,2) NOT NULL,
    Num_Bultos int NOT NULL,
    Patente varchar(10) NULL,
    Rut_Chofer varchar(12) NULL,
    Nom_Chofer varchar(50) NULL,
    Num_OrdenCompra int NULL,
    Humedad_Inicial decimal(18,2) NOT NULL,
    TotalHumAjustada decimal(18,2) NULL,
    Cod_Envase varchar(10) NULL,
    Peso_Salida decimal(18,2) NOT NULL,
    cerrado bit NULL,
    peso_carro decimal(18,2) NULL,
    peso_carroSal decimal(18,2) NULL,
    Peso_Entrada decimal(18,2) NOT NULL,
    Cod_ClienteInt varchar(10) NULL,
    Cod_OriDest varchar(10) NULL,
    Id_PlantaOrigen varchar(10) NULL,
    PRIMARY KEY (Num_Recep, Cod_Tem, Id_Planta)
);

CREATE TABLE Det_Recep (
    Cod_Tem varchar(10) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Num_Recep decimal(18,0) NOT NULL,
    Id_Planta varchar(10) NOT NULL
);

CREATE TABLE Herencia (
    Id_Tarja varchar(10) NOT NULL,
    Fumigado_H bit NULL,
    Calidad_H varchar(10) NULL,
    Cod_Tem varchar(10) NOT NULL,
    Fecha datetime NULL
);

CREATE TABLE Prod_Tarja (
    Id_Tarja varchar(10) NOT NULL,
    Cod_Productor varchar(10) NOT NULL,
    Porc_Prod decimal(18,6) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NULL
);

CREATE TABLE Prod_Lotes (
    Id_Tarja varchar(10) NOT NULL,
    Num_Recep decimal(18,0) NOT NULL,
    Porc_Lote decimal(18,6) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NULL,
    Cod_Tipo_Proceso varchar(2) NULL
);

CREATE TABLE Det_TarjaProductorRot (
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Cod_Productor varchar(10) NULL,
    Cod_Predio varchar(10) NULL,
    Num_Envases int NULL
);

CREATE TABLE Correlativos (
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Rec_Ini decimal(18,0) NOT NULL DEFAULT 0,
    PRIMARY KEY (Cod_Tem, Id_Planta)
);

CREATE TABLE Ultima_Tarja (
    Cod_Tem varchar(10) NOT NULL PRIMARY KEY,
    Ultima_Tarja bigint NOT NULL
);

CREATE TABLE Base_Pallet (
    Cod_Base varchar(10) NOT NULL PRIMARY KEY,
    Tara_Base decimal(18,2) NOT NULL
);

CREATE TABLE Tempor (
    Cod_Tem varchar(10) NOT NULL PRIMARY KEY,
    Tempor varchar(50) NULL
);

CREATE TABLE Especie (
    Cod_Especie varchar(10) NOT NULL PRIMARY KEY,
    Des_Especie varchar(50) NULL
);

CREATE TABLE Variedad (
    Cod_Variedad varchar(10) NOT NULL PRIMARY KEY,
    Des_Variedad varchar(50) NULL,
    Cod_Especie varchar(10) NULL
);

CREATE TABLE Estado (
    Cod_Estado varchar(10) NOT NULL PRIMARY KEY,
    Des_Estado varchar(50) NULL
);

CREATE TABLE Producto (
    Cod_Producto varchar(10) NOT NULL PRIMARY KEY,
    Des_Producto varchar(50) NULL,
    Cod_Estado varchar(10) NULL,
    Cod_SubEsp int NOT NULL
);

CREATE TABLE Envase (
    Cod_Envase varchar(10) NOT NULL PRIMARY KEY,
    Des_Envase varchar(50) NULL,
    Tara_Envase decimal(18,2) NULL
);

CREATE TABLE Bodega (
    Cod_Bodega varchar(10) NOT NULL PRIMARY KEY,
    Des_Bodega varchar(50) NULL
);

CREATE TABLE Productor (
    Cod_Productor varchar(10) NOT NULL PRIMARY KEY,
    Nom_Productor varchar(100) NULL
);

CREATE TABLE Predio (
    Cod_Productor varchar(10) NOT NULL,
    Cod_Predio varchar(10) NOT NULL,
    Nom_Predio varchar(100) NULL,
    PRIMARY KEY (Cod_Productor, Cod_Predio)
);

CREATE TABLE Cliente_Interno (
    Cod_ClienteInt varchar(10) NOT NULL PRIMARY KEY,
    Nom_ClienteInt varchar(100) NULL
);

CREATE TABLE Clientes (
    Cod_Cliente varchar(10) NOT NULL PRIMARY KEY,
    Nom_Cliente varchar(100) NULL
);

CREATE TABLE Origen_Destino (
    Cod_OriDest varchar(10) NOT NULL PRIMARY KEY,
    Nom_OriDest varchar(100) NULL
);

CREATE TABLE Tipo_Proceso (
    Cod_Tip_Proceso varchar(2) NOT NULL PRIMARY KEY,
    Nom_Proceso varchar(50) NULL
);

CREATE TABLE Tipo_Contenedor (
    Cod_TipoContenedor varchar(10) NOT NULL PRIMARY KEY,
    Nom_TipoContenedor varchar(50) NULL
);

CREATE TABLE Tipo_Transporte (
    Cod_TtransOrdenPedido varchar(10) NOT NULL PRIMARY KEY,
    Desc_TtransOrdenPedido varchar(50) NULL
);

CREATE TABLE Personal (
    Cod_Personal varchar(10) NOT NULL PRIMARY KEY,
    Des_Personal varchar(100) NULL
);

CREATE TABLE Usuarios (
    Cod_Usuario varchar(20) NOT NULL PRIMARY KEY,
    Cod_Personal varchar(10) NULL
);

CREATE TABLE PC_Etiquetadora (
    IP_Impresora varchar(50) NOT NULL,
    Puerto_Impresora int NOT NULL,
    Uso_Impresora varchar(10) NOT NULL,
    Tipo_Impresora varchar(10) NOT NULL
);

CREATE TABLE Enc_FumigadoValbi (
    Num_Fumigado decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Cod_Camara varchar(10) NOT NULL,
    Fecha_Inicio datetime NOT NULL,
    Hora_Inicio datetime NULL,
    Fecha_Termino datetime NULL,
    Hora_Termino datetime NULL,
    Orden_Trabajo int NOT NULL,
    Agente varchar(50) NULL,
    Dosis int NOT NULL,
    Cod_Personal varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Cerrado bit NULL,
    PRIMARY KEY (Num_Fumigado, Cod_Tem, Id_Planta)
);

CREATE TABLE Det_FumigadoValbi (
    Num_Fumigado decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Bod_Destino varchar(10) NULL,
    Bod_Origen varchar(10) NULL,
    Al_Origen int NULL,
    Ca_Origen int NULL,
    Pr_Origen int NULL,
    Estado_Origen varchar(10) NULL,
    Num_Lote decimal(18,0) NULL
);

CREATE TABLE Packing_List (
    Num_Plist decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Nro_Embarque varchar(20) NULL,
    Fecha datetime NULL,
    Cod_Cliente varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Num_Desp decimal(18,0) NULL,
    Cerrado bit NULL,
    PRIMARY KEY (Num_Plist, Cod_Tem)
);

CREATE TABLE Det_PackingList (
    Num_PList decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL
);

CREATE TABLE Enc_OrdenPedido (
    Nro_Negocio decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Nro_Embarque varchar(20) NULL,
    Cod_Cliente varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Cod_CondicionTarja int NULL,
    PRIMARY KEY (Nro_Negocio, Cod_Tem)
);

CREATE TABLE Det_OrdenPedido (
    Nro_Negocio decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Cod_Producto varchar(10) NOT NULL,
    Cod_Envase varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL
);

CREATE TABLE Det_OrdenPedidoTarjas (
    Nro_Negocio decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NULL
);

CREATE TABLE Enc_Despacho (
    Num_Despacho decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Fecha datetime NULL,
    Num_Guia bigint NOT NULL,
    Contenedor varchar(20) NULL,
    Cod_Cliente varchar(10) NULL,
    Cod_ClienteInt varchar(10) NULL,
    Cod_SPS varchar(20) NULL,
    Patente varchar(10) NULL,
    Rut_Chofer varchar(12) NULL,
    Nombre_Chofer varchar(50) NULL,
    Nro_Booking varchar(20) NULL,
    Sello_Planta varchar(20) NULL,
    Sello_Sag varchar(20) NULL,
    Cod_TtransOrdenPedido varchar(10) NULL,
    Cod_TipoContenedor varchar(10) NULL,
    Num_SAG decimal(18,0) NULL,
    Cerrado bit NULL,
    PRIMARY KEY (Num_Despacho, Cod_Tem, Id_Planta)
);

CREATE TABLE Det_Despacho (
    Num_Despacho decimal(18,0) NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Id_Planta varchar(10) NOT NULL,
    Num_PList decimal(18,0) NOT NULL,
    Cod_AreaContenedor varchar(10) NULL
);

CREATE TABLE Fotos_Contenedor (
    Cod_FotoContenedor varchar(10) NOT NULL PRIMARY KEY,
    Nom_FotoContenedor varchar(50) NULL,
    Orden_Foto int NULL
);

CREATE TABLE Sn_Foto_Contenedor (
    Cod_TipoContenedor varchar(10) NOT NULL,
    Cod_FotoContenedor varchar(10) NOT NULL,
    PRIMARY KEY (Cod_TipoContenedor, Cod_FotoContenedor)
);

CREATE TABLE Det_DespachoFotosContenedor (
    Id_Planta varchar(10) NOT NULL,
    num_Despacho decimal(18,0) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Cod_TipoContenedor varchar(10) NOT NULL,
    Cod_FotoContenedor varchar(10) NOT NULL,
    Foto varbinary(max) NULL
);

CREATE TABLE Enc_MovimientoTarja (
    Nro_MovimientoTarja int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FechaHora datetime NULL,
    Cod_Persona varchar(10) NULL,
    Nombre_Pc varchar(50) NULL,
    Id_Planta varchar(10) NULL,
    Cod_Tem varchar(10) NULL
);

CREATE TABLE Det_MovimientoTarja (
    Nro_MovimientoTarja int NOT NULL,
    Id_Tarja varchar(10) NOT NULL,
    Cod_Tem varchar(10) NOT NULL,
    Fecha_Tarja datetime NULL,
    Peso_Neto decimal(18,2) NULL,
    Cod_Envase varchar(10) NULL,
    Num_Envases int NULL,
    Bodega_Origen varchar(10) NULL,
    Cod_Producto varchar(10) NULL,
    Cod_Variedad varchar(10) NULL,
    Cod_Productor varchar(10) NULL,
    Id_Planta_Origen varchar(10) NULL,
    Id_PlantaDestino varchar(10) NULL,
    Cod_BodegaDestino varchar(10) NULL
);
GO

CREATE VIEW SGN2_ListadoPrincipalProcesos AS
SELECT P.Num_Proceso, P.Fecha_Proc, P.Num_Calibradora, P.H_Inicio, C.Nom_ClienteInt, P.Cod_ClienteInt, P.Num_Lote, P.TipoLote,
       P.Cerrado, P.Cod_Tem, P.Id_Planta, P.Cod_Tip_Proceso
FROM Enc_Proceso P
LEFT JOIN Cliente_Interno C ON C.Cod_ClienteInt = P.Cod_ClienteInt;
GO

CREATE VIEW SGN2_ListadoTarjasVaciadasProceso AS
SELECT I.Id_Tarja, T.Cod_Productor, PR.Nom_Productor, E.Des_Envase, P.Des_Producto, T.Peso_Neto,
       I.Cod_Tem, I.Id_Planta, I.Cod_Tip_Proceso, I.Num_Proceso
FROM Input_Proceso I
INNER JOIN Tarjas T ON T.Id_Tarja = I.Id_Tarja AND T.Cod_Tem = I.Cod_Tem
LEFT JOIN Productor PR ON PR.Cod_Productor = T.Cod_Productor
LEFT JOIN Envase E ON E.Cod_Envase = T.Cod_Envase
LEFT JOIN Producto P ON P.Cod_Producto = T.Cod_Producto;
GO

CREATE VIEW SGN2_RecepcionSeca_Listado AS
SELECT R.Num_Recep, R.Fecha, R.Num_Guia, C.Nom_ClienteInt, PR.Nom_Productor, V.Des_Variedad,
       R.cerrado AS CerradoValor, R.Cod_Tem, R.Id_Planta
FROM Enc_Recep R
LEFT JOIN Cliente_Interno C ON C.Cod_ClienteInt = R.Cod_ClienteInt
LEFT JOIN Productor PR ON PR.Cod_Productor = R.Cod_Productor
LEFT JOIN Variedad V ON V.Cod_Variedad = R.Cod_Variedad;
GO

CREATE VIEW SGN2_RecepcionSeca_EncabezadoDetalle AS
SELECT R.Num_Recep, R.Cod_Tem, R.Fecha, R.Num_Guia, R.Rut_Chofer, R.Nom_Chofer, R.Patente, R.kilos_guia, R.Peso_Entrada,
       R.Peso_Salida, R.Num_Bultos, R.Humedad_Inicial, R.Cod_ClienteInt, R.Cod_OriDest, O.Nom_OriDest, C.Nom_ClienteInt,
       R.Cod_Variedad, V.Des_Variedad, V.Cod_Especie, ES.Des_Especie, R.Cod_Productor, PR.Nom_Productor, R.Cod_Predio,
       PD.Nom_Predio, R.Cod_Producto, P.Des_Producto, R.Cod_Envase, E.Des_Envase, E.Tara_Envase, T.Id_Tarja, T.Peso_Neto,
       T.Peso_Bruto, R.Id_Planta, R.cerrado AS Cerrado, R.Cod_Estado, EF.Des_Estado
FROM Enc_Recep R
INNER JOIN Det_Recep D ON D.Num_Recep = R.Num_Recep AND D.Cod_Tem = R.Cod_Tem AND D.Id_Planta = R.Id_Planta
INNER JOIN Tarjas T ON T.Id_Tarja = D.Id_Tarja AND T.Cod_Tem = D.Cod_Tem
LEFT JOIN Origen_Destino O ON O.Cod_OriDest = R.Cod_OriDest
LEFT JOIN Cliente_Interno C ON C.Cod_ClienteInt = R.Cod_ClienteInt
LEFT JOIN Variedad V ON V.Cod_Variedad = R.Cod_Variedad
LEFT JOIN Especie ES ON ES.Cod_Especie = V.Cod_Especie
LEFT JOIN Productor PR ON PR.Cod_Productor = R.Cod_Productor
LEFT JOIN Predio PD ON PD.Cod_Productor = R.Cod_Productor AND PD.Cod_Predio = R.Cod_Predio
LEFT JOIN Producto P ON P.Cod_Producto = R.Cod_Producto
LEFT JOIN Envase E ON E.Cod_Envase = R.Cod_Envase
LEFT JOIN Estado EF ON EF.Cod_Estado = R.Cod_Estado;
GO

CREATE VIEW SGN2_ProcesoFumigado_Listado AS
SELECT F.Num_Fumigado, F.Fecha_Inicio, F.Hora_Inicio, F.Fecha_Termino, F.Hora_Termino, B.Des_Bodega, F.Orden_Trabajo,
       F.Agente, F.Dosis, F.Cod_Personal, F.Cod_Camara AS Cod_Bodega, F.Cod_Tem, F.Id_Planta, F.Cerrado,
       COUNT(D.Id_Tarja) AS Total_Tarjas, CASE WHEN F.Fecha_Termino IS NULL THEN 'En proceso' ELSE 'Terminado' END AS EstadoMostrar,
       F.Cod_ClienteInt, C.Nom_ClienteInt, SUM(T.Peso_Neto * T.Num_Envases) AS Peso
FROM Enc_FumigadoValbi F
LEFT JOIN Bodega B ON B.Cod_Bodega = F.Cod_Camara
LEFT JOIN Cliente_Interno C ON C.Cod_ClienteInt = F.Cod_ClienteInt
LEFT JOIN Det_FumigadoValbi D ON D.Num_Fumigado = F.Num_Fumigado AND D.Cod_Tem = F.Cod_Tem AND D.Id_Planta = F.Id_Planta
LEFT JOIN Tarjas T ON T.Id_Tarja = D.Id_Tarja AND T.Cod_Tem = D.Cod_Tem
GROUP BY F.Num_Fumigado, F.Fecha_Inicio, F.Hora_Inicio, F.Fecha_Termino, F.Hora_Termino, B.Des_Bodega, F.Orden_Trabajo,
         F.Agente, F.Dosis, F.Cod_Personal, F.Cod_Camara, F.Cod_Tem, F.Id_Planta, F.Cerrado, F.Cod_ClienteInt, C.Nom_ClienteInt;
GO

CREATE VIEW SGN2_ProcesoFumigado_Detalle_Entrada AS
SELECT D.Id_Tarja, P.Des_Producto, ES.Des_Estado, F.Fecha_Inicio, B.Des_Bodega, T.Peso_Neto, T.Num_Proc_Origen,
       TP.Nom_Proceso AS Nom_ProcesoAntes, T.Cod_Productor, D.Cod_Tem, D.Num_Fumigado
FROM Det_FumigadoValbi D
INNER JOIN Enc_FumigadoValbi F ON F.Num_Fumigado = D.Num_Fumigado AND F.Cod_Tem = D.Cod_Tem AND F.Id_Planta = D.Id_Planta
INNER JOIN Tarjas T ON T.Id_Tarja = D.Id_Tarja AND T.Cod_Tem = D.Cod_Tem
LEFT JOIN Producto P ON P.Cod_Producto = T.Cod_Producto
LEFT JOIN Estado ES ON ES.Cod_Estado = D.Estado_Origen
LEFT JOIN Bodega B ON B.Cod_Bodega = D.Bod_Origen
LEFT JOIN Tipo_Proceso TP ON TP.Cod_Tip_Proceso = T.Tip_Proc_Origen;
GO

CREATE VIEW sgn2_procesoPackinglist_detalle_carga AS
SELECT D.Id_Tarja, T.Cod_Productor, E.Des_Envase, T.Num_Envases, P.Num_Plist, P.Cod_Tem, P.Id_Planta
FROM Det_PackingList D
INNER JOIN Packing_List P ON P.Num_Plist = D.Num_PList AND P.Cod_Tem = D.Cod_Tem
INNER JOIN Tarjas T ON T.Id_Tarja = D.Id_Tarja AND T.Cod_Tem = D.Cod_Tem
LEFT JOIN Envase E ON E.Cod_Envase = T.Cod_Envase;
GO

CREATE VIEW SGN2_ProcesoDespacho_Listado AS
SELECT D.Num_Despacho, D.Contenedor, D.Fecha, D.Num_Guia, D.Cod_Cliente, D.Cod_ClienteInt, C.Nom_ClienteInt, CL.Nom_Cliente,
       D.Cod_SPS, D.Patente, D.Rut_Chofer, D.Nombre_Chofer, D.Nro_Booking, D.Sello_Planta, D.Sello_Sag, D.Cod_TtransOrdenPedido,
       TT.Desc_TtransOrdenPedido, D.Cod_TipoContenedor, TC.Nom_TipoContenedor, D.Cerrado, D.Cod_Tem, D.Id_Planta
FROM Enc_Despacho D
LEFT JOIN Cliente_Interno C ON C.Cod_ClienteInt = D.Cod_ClienteInt
LEFT JOIN Clientes CL ON CL.Cod_Cliente = D.Cod_Cliente
LEFT JOIN Tipo_Transporte TT ON TT.Cod_TtransOrdenPedido = D.Cod_TtransOrdenPedido
LEFT JOIN Tipo_Contenedor TC ON TC.Cod_TipoContenedor = D.Cod_TipoContenedor;
GO

CREATE VIEW SGN2_ProcesoDespacho_Listado_Detalle_Tarjas AS
SELECT D.Id_Tarja, T.Cod_Productor, E.Des_Envase, T.Num_Envases, P.Des_Producto, D.Num_Despacho, D.Cod_Tem, D.Id_Planta
FROM Det_Despacho D
INNER JOIN Tarjas T ON T.Id_Tarja = D.Id_Tarja AND T.Cod_Tem = D.Cod_Tem
LEFT JOIN Envase E ON E.Cod_Envase = T.Cod_Envase
LEFT JOIN Producto P ON P.Cod_Producto = T.Cod_Producto;
GO

CREATE VIEW SGN2_ProcesoDespacho_Tarjas_SinDespacho AS
SELECT P.Num_Plist, D.Id_Tarja, P.Cod_Cliente, P.Cod_Tem, P.Id_Planta
FROM Packing_List P
INNER JOIN Det_PackingList D ON D.Num_PList = P.Num_Plist AND D.Cod_Tem = P.Cod_Tem
WHERE NOT EXISTS (SELECT 1 FROM Det_Despacho DD WHERE DD.Id_Tarja = D.Id_Tarja AND DD.Cod_Tem = D.Cod_Tem);
GO
