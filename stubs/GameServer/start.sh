#!/usr/bin/env bash
# Starts the stand-in game server on 127.0.0.1:80 in the background and points the game's host names at this machine.
# Usage (as root): stubs/GameServer/start.sh [data folder]   Env: GAME_SERVER_DATA (data folder, default /tmp/gameserver-data),
# GAME_SERVER_PID (pid file, default /tmp/gameserver.pid), GAME_SERVER_LOG (default /tmp/gameserver.log), GAME_SHA_KEY.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
data="${1:-${GAME_SERVER_DATA:-/tmp/gameserver-data}}"
pidfile="${GAME_SERVER_PID:-/tmp/gameserver.pid}"
log="${GAME_SERVER_LOG:-/tmp/gameserver.log}"

# The hosts NetCom calls (game server, ad server) and the one HasInternetConnection looks up, in a block stop.sh removes
if ! grep -q "^# begin game server stand-in" /etc/hosts; then
	printf '%s\n' "# begin game server stand-in" "127.0.0.1 gamenet.game.example www.game.example www.google.com" \
		"# end game server stand-in" >> /etc/hosts
fi

if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; then
	echo "game server already running (pid $(cat "$pidfile"))"
	exit 0
fi

dotnet build "$here/GameServer.csproj" --nologo -v q -o "$here/bin/start" > /dev/null
# The server checks the calls' hash with the key the game signs them with (NetCom.privateSHAKey), unless GAME_SHA_KEY is set
GAME_SHA_KEY="${GAME_SHA_KEY:-$(sed -n 's/.*privateSHAKey = "\(.*\)".*/\1/p' "$here/../../src/NetCom.cs")}" \
	nohup dotnet "$here/bin/start/GameServer.dll" "$data" > "$log" 2>&1 &
echo $! > "$pidfile"

for i in $(seq 1 100); do
	if (exec 3<>/dev/tcp/127.0.0.1/80) 2>/dev/null; then
		echo "game server running (pid $(cat "$pidfile"), data in $data, log $log)"
		exit 0
	fi
	kill -0 "$(cat "$pidfile")" 2>/dev/null || break
	sleep 0.2
done
echo "game server did not start:" >&2
cat "$log" >&2
exit 1
