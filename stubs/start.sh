#!/usr/bin/env bash
# Starts the stand-ins that the library's jobs need on this machine, each on 127.0.0.1, and
# waits until each answers. The mail stand-in is Debian's python3-aiosmtpd (port 2525), which
# keeps every message in the maildir /tmp/commonfunctions/mail.
set -euo pipefail
run=/tmp/commonfunctions
mkdir -p "$run"

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_for() {
    for _ in $(seq 1 60); do answers "$1" && return 0; sleep 1; done
    echo "$2 does not answer on port $1; see $run/$2.log" >&2
    return 1
}

if ! answers 2525; then
    setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/mail" \
        > "$run/mail.log" 2>&1 < /dev/null &
fi
wait_for 2525 mail
