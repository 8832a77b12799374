#!/usr/bin/env bash
# Stops the stand-in game server that start.sh started (pid file GAME_SERVER_PID, default /tmp/gameserver.pid) and removes
# start.sh's /etc/hosts entries, so that the game is offline again.
set -euo pipefail
pidfile="${GAME_SERVER_PID:-/tmp/gameserver.pid}"
if [ -f "$pidfile" ]; then
	kill "$(cat "$pidfile")" 2>/dev/null || true
	rm -f "$pidfile"
	echo "game server stopped"
fi
# written in place: /etc/hosts may be a mount that can't be replaced
hosts="$(sed '/^# begin game server stand-in/,/^# end game server stand-in/d' /etc/hosts)"
printf '%s\n' "$hosts" > /etc/hosts
