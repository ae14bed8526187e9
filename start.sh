#!/bin/bash
# Starts the add-on as the client would: the company database, then zenterel.exe with the connection string,
# in the add-on folder (bin/). Type the user's actions on standard input (see README).
# "start.sh --try ClassName[,ClassName...]" runs the module try instead (example/ModuleTry: ModuleTry.exe, which
# begins behind the Loader's activation and licence checks and grants nothing).
cd "$(dirname "$0")"
# The report scripts' VB.NET compiler (stubs/vbnc).
export PATH="$PWD/stubs/vbnc:$PATH"
stubs/db.sh >/dev/null || exit 1
cd bin
# The add-on's own ODBC connections to the company database go through the stand-in HANA ODBC driver (stubs/hanaodbc).
export ZENTEREL_ODBC_DRIVER="${ZENTEREL_ODBC_DRIVER:-$PWD/libhanaodbc.so}"
db="${ZENTEREL_DB:-Host=127.0.0.1;Port=5432;Database=zenterel;Username=zenterel;Password=zenterel}"
if [ "${1:-}" = "--try" ]; then
    MONO_IOMAP=all exec xvfb-run -a mono ModuleTry.exe "$2" "$db"
fi
MONO_IOMAP=all exec xvfb-run -a mono zenterel.exe "$db"
