#!/usr/bin/env bash
# Starts Debian's dovecot (package dovecot-imapd) as the local IMAP server of imap/dovecot.conf.
# usage: bash imap/start.sh [DIR] [PORT]   (default /tmp/pritatra-imap, 1143); stop it with
#        bash imap/start.sh stop [DIR]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
if [ "${1:-}" = stop ]; then
  dir=${2:-/tmp/pritatra-imap}
  dovecot -c "$dir/dovecot.conf" stop
  exit 0
fi
dir=${1:-/tmp/pritatra-imap}
port=${2:-1143}
[ -f "$dir/dovecot.conf" ] && dovecot -c "$dir/dovecot.conf" stop 2>/dev/null || true
mkdir -p "$dir/mail" "$dir/run" "$dir/state"
chown mail:mail "$dir/mail"
sed -e "s#@DIR@#$dir#g" -e "s#@PORT@#$port#g" "$here/dovecot.conf" > "$dir/dovecot.conf"
cp "$here/users" "$dir/users"
dovecot -c "$dir/dovecot.conf"
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && exit 0
  sleep 0.1
done
echo "dovecot did not start; see $dir/dovecot.log" >&2
exit 1
