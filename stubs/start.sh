#!/usr/bin/env bash
# Installs (as root, when they are missing) and starts what the library's jobs need on this
# machine, and waits until each answers:
# - MariaDB (Debian's mariadb-server), with the database commonfunctions newly made from sql/ and
#   tests/testdata.sql, for the user common (password common);
# - the SQL Server stand-in stubs/TdsStandIn on 127.0.0.1:1433, handing each procedure call on to
#   MariaDB (restarted each time, so that it sees the new database);
# - the mail stand-in, Debian's python3-aiosmtpd on 127.0.0.1:2525, which keeps every message in
#   the maildir /tmp/commonfunctions/mail.
set -euo pipefail
cd "$(dirname "$0")/.."
run=/tmp/commonfunctions
mkdir -p "$run"

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_for() {
    for _ in $(seq 1 60); do answers "$1" && return 0; sleep 1; done
    echo "$2 does not answer on port $1; see $run/$2.log" >&2
    return 1
}

packages="mono-complete mariadb-server python3-aiosmtpd"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

mysqladmin ping > /dev/null 2>&1 || service mariadb start
mysql <<'SQL'
DROP DATABASE IF EXISTS commonfunctions;
CREATE DATABASE commonfunctions;
CREATE USER IF NOT EXISTS common@localhost IDENTIFIED BY 'common';
GRANT ALL ON commonfunctions.* TO common@localhost;
SQL
cat sql/tables.sql sql/procedures.sql tests/testdata.sql | mysql commonfunctions

dotnet build stubs/TdsStandIn -v quiet -nologo
if [ -f "$run/tds.pid" ]; then
    kill "$(cat "$run/tds.pid")" 2> /dev/null || true
    while answers 1433; do sleep 0.2; done
fi
setsid dotnet stubs/TdsStandIn/bin/Debug/net10.0/TdsStandIn.dll 1433 "Server=127.0.0.1;User ID=common;Password=common" \
    > "$run/tds.log" 2>&1 < /dev/null &
echo $! > "$run/tds.pid"
wait_for 1433 tds

if ! answers 2525; then
    setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/mail" \
        > "$run/mail.log" 2>&1 < /dev/null &
fi
wait_for 2525 mail
