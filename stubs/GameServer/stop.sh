#!/usr/bin/env bash
# Stops the stand-in game server that start.sh started (its pid file: GAME_SERVER_PID, default /tmp/gameserver.pid).
set -euo pipefail
pidfile="${GAME_SERVER_PID:-/tmp/gameserver.pid}"
if [ -f "$pidfile" ]; then
	kill "$(cat "$pidfile")" 2>/dev/null || true
	rm -f "$pidfile"
	echo "game server stopped"
fi
