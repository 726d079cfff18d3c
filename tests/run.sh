#!/usr/bin/env bash
# Builds the client, starts the stand-in server and checks each job through Client.exe's own Main on Mono.
cd "$(dirname "$0")/.." || exit 1
export LC_ALL=C.UTF-8
dotnet build src/Client -v q -nologo || exit 1
tmp=$(mktemp -d)
mkfifo "$tmp/in"
bash stubs/server.sh & server=$!
trap 'kill $client $server 2>/dev/null; rm -rf "$tmp"' EXIT
for _ in $(seq 300); do (: > /dev/tcp/127.0.0.1/4444) 2>/dev/null && break; sleep 0.1; done
mono src/Client/bin/Debug/net48/Client.exe < "$tmp/in" > "$tmp/out" 2>&1 & client=$!
exec 3> "$tmp/in"
trap "" PIPE # a client that has died fails its jobs below instead of ending the script
passed=0 failed=0
expect() { # job, text that the output must come to hold within 30 s
  for _ in $(seq 300); do
    [[ $(< "$tmp/out") == *"$2"* ]] && { passed=$((passed + 1)); return; }
    sleep 0.1
  done
  failed=$((failed + 1)); echo "FAILED: $1"
}
echo 1 >&3; expect connect 'Подключено'
echo 'Привет, сервер' >&3; expect send 'Отправлено'
expect receive $'Сообщение:\nПривет, сервер\nEND'
echo 2 >&3; expect disconnect 'Отключен'
[ "$failed" -eq 0 ] || cat "$tmp/out"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
