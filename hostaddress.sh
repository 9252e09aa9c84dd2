#!/usr/bin/env bash
# Makes the host name resolve to this machine's own non-loopback address (first line of /etc/hosts),
# because the program takes a host name that resolves to 127.0.0.1 as "offline".
host=$(hostname)
addr=$(ip -4 -o addr show scope global 2>/dev/null | awk '{split($4, a, "/"); print a[1]; exit}')
[ -z "$addr" ] && addr=$(hostname -I 2>/dev/null | awk '{print $1}')
if [ -n "$addr" ] && [ "$(getent hosts "$host" | awk '{print $1; exit}')" != "$addr" ]; then
    { echo "$addr $host"; cat /etc/hosts; } > /tmp/hosts.wmdm && cat /tmp/hosts.wmdm > /etc/hosts
fi
