#!/usr/bin/env bash
# Builds the client, starts the stand-in server and checks each job through Client.exe's own Main on Mono.
cd "$(dirname "$0")/.." || exit 1
export LC_ALL=C.UTF-8
dotnet build src/Client -v q -nologo || exit 1
tmp=$(mktemp -d)
mkfifo "$tmp/in"
trap 'kill $client $server 2>/dev/null; rm -rf "$tmp"' EXIT
mono src/Client/bin/Debug/net48/Client.exe < "$tmp/in" > "$tmp/out" 2>&1 & client=$!
exec 3> "$tmp/in"
trap "" PIPE # a client that has died fails its jobs below instead of ending the script
passed=0 failed=0
say() { seen=$(stat -c %s "$tmp/out"); echo "$1" >&3; }
expect() { # job, text that the output since the last line must come to hold within 30 s
  for _ in $(seq 300); do
    [[ $(tail -c +$((seen + 1)) "$tmp/out") == *"$2"* ]] && { passed=$((passed + 1)); return; }
    sleep 0.1
  done
  failed=$((failed + 1)); echo "FAILED: $1"
}
say 'Привет'; expect 'send before connect' 'Не подключено'
say 2; expect 'disconnect before connect' 'Не подключено'
say 1; expect 'connect with no server' 'Не удалось подключиться'
bash stubs/server.sh 3>&- & server=$!
for _ in $(seq 300); do (: > /dev/tcp/127.0.0.1/4444) 2>/dev/null && break; sleep 0.1; done
say 1; expect connect 'Подключено'
say 'Привет, сервер'; expect send 'Отправлено'
expect receive $'Сообщение:\nПривет, сервер\nEND'
say 2; expect disconnect 'Отключен'
say 1; expect reconnect 'Подключено'
exec 3>&-
timeout 30 tail --pid=$client -f /dev/null && wait $client && passed=$((passed + 1)) || { failed=$((failed + 1)); echo 'FAILED: end of input'; }
[ "$failed" -eq 0 ] || cat "$tmp/out"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
