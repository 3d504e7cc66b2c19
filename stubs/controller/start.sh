#!/bin/bash
# Starts the program with the stand-in base controller on COM1 (see controller.sh): builds the
# program, links the controller in the program's folder, where Mono opens the port, and ends
# the controller when the program ends.
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/../../src" || exit 1
cd "$here/../../src/bin/Debug/net48" || exit 1
socat PTY,link=COM1,raw,echo=0 EXEC:"bash $here/controller.sh" &
controller=$!
"$here/modemlines.sh" mono TalonTelemetryDemo.exe
kill $controller
