#!/bin/bash
# Runs the tests: builds, starts the SQL Server stand-in on the schema (127.0.0.1:1433),
# runs the xunit tests under Mono, and stops the stand-in.
set -e
cd "$(dirname "$0")"
dotnet build stubs/ServidorSql/ServidorSql.csproj -nologo -v q
dotnet build tests/VelviTra.Tests.csproj -nologo -v q
dotnet stubs/ServidorSql/bin/Debug/net10.0/ServidorSql.dll src/Modelo/Beldebex.sql &
servidor=$!
trap 'kill $servidor 2>/dev/null' EXIT
for i in $(seq 150); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
registro=$(mktemp)
set +e
dotnet test tests/VelviTra.Tests.csproj --no-build -nologo 2>&1 | tee "$registro"
estado=${PIPESTATUS[0]}
sed -nE 's/.*Failed:[[:space:]]*([0-9]+), Passed:[[:space:]]*([0-9]+).*/\2 passed, \1 failed/p' "$registro"
rm -f "$registro"
exit $estado
