#!/bin/bash
# Builds and starts the site for a person: http://127.0.0.1:8080/ ; Ctrl-C stops it and its stand-ins.
source "$(dirname "$0")/common.sh"
install_packages && build || exit 1
trap stop_all EXIT
start_all || exit 1
echo "Site: http://127.0.0.1:8080/    Admin: http://127.0.0.1:8080/Admin/Login  (admin@shop.example / admin123)"
echo "Mail sent by the site lands in $RUN/mail. Press Ctrl-C to stop."
while true; do sleep 3600; done
