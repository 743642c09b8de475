#!/bin/sh
# Builds StockInfo and starts it here: the help file and the help viewer's stand-in go to the
# device's \Windows folder, and the quote service's stand-in answers the program as its proxy.
set -e
cd "$(dirname "$0")"
dotnet build StockInfo.csproj
mkdir -p /Windows
cp src/StockInfo.htm /Windows/StockInfo.htm
cp stubs/peghelp /Windows/peghelp.exe
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
python3 stubs/quoteserver.py "$port" stubs/quotes.csv &
server=$!
trap 'kill $server' EXIT
http_proxy=http://127.0.0.1:$port MONO_IOMAP=all mono bin/Debug/net48/StockInfo.exe
