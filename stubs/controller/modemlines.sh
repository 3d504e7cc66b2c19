#!/bin/bash
# Builds modemlines.so (see modemlines.c) and runs the given command with it preloaded.
here=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -o "$here/modemlines.so" "$here/modemlines.c" -ldl || exit 1
LD_PRELOAD="$here/modemlines.so" exec "$@"
