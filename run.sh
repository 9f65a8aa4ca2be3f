#!/usr/bin/env bash
# ./run.sh        starts Redis and the back-office stand-in, then the app (commands on stdin)
# ./run.sh test   builds everything, starts Redis and the stand-in, runs the tests
set -e
cd "$(dirname "$0")"
export BACKOFFICE_SERVER_PORT="${BACKOFFICE_SERVER_PORT:-5055}"
export BACKOFFICE_REDIS="${BACKOFFICE_REDIS:-127.0.0.1:6379}"
export BACKOFFICE_BROKERS_URL="${BACKOFFICE_BROKERS_URL:-http://127.0.0.1:$BACKOFFICE_SERVER_PORT/serials/mobilecompanies.json}"

dotnet build Backoffice_Mobile.sln -v q -nologo -clp:ErrorsOnly

started=()
cleanup() { for pid in "${started[@]}"; do kill "$pid" 2>/dev/null || true; done; }
trap cleanup EXIT

if ! redis-cli -h 127.0.0.1 -p "${BACKOFFICE_REDIS##*:}" ping >/dev/null 2>&1; then
    redis-server --bind 127.0.0.1 --port "${BACKOFFICE_REDIS##*:}" --save '' --appendonly no >/tmp/backoffice-redis.log 2>&1 &
    started+=($!)
fi
dotnet stubs/BackofficeServer/bin/Debug/net10.0/BackofficeServer.dll >/tmp/backoffice-server.log 2>&1 &
started+=($!)
for _ in $(seq 60); do curl -sf "$BACKOFFICE_BROKERS_URL" >/dev/null && break; sleep 0.5; done

if [ "$1" = test ]; then
    dotnet test Backoffice_Mobile.sln --no-build -nologo --logger "console;verbosity=detailed"
else
    dotnet Backoffice_Mobile.Droid/bin/Debug/net10.0/Backoffice_Mobile.Droid.dll
fi
