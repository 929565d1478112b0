#!/bin/bash
# Starts the program: the stand-ins (SQL Server on 127.0.0.1:1433 with the schema and the data scripts
# given as arguments; the label printer on 127.0.0.1:9100, labels appended to etiquetas.zpl), then the
# self-host of the nine services at http://127.0.0.1:8090/Servicios/<Name>.svc. Ctrl+C stops them all.
set -e
cd "$(dirname "$0")"
dotnet build VelviTra.slnx -nologo -v q
dotnet stubs/ServidorSql/bin/Debug/net10.0/ServidorSql.dll src/Modelo/Beldebex.sql "$@" &
dotnet stubs/Impresora/bin/Debug/net10.0/Impresora.dll 9100 etiquetas.zpl &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for i in $(seq 150); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
mono src/bin/Debug/net48/VelviTra.exe
