# Shared by scripts/test.sh and scripts/start.sh: install, build, start and stop the site and its stand-ins.
# Ports: 8080 nginx (the site), 9000 fastcgi-mono-server4, 14330 the SQL Server stand-in, 25 the mail stand-in.
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN="$ROOT/run"
PACKAGES="mono-complete mono-fastcgi-server4 libmono-microsoft-web-infrastructure1.0-cil nginx python3-aiosmtpd"

install_packages() {
    local missing=""
    for p in $PACKAGES; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
    if [ -n "$missing" ]; then
        apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
    fi
}

build() {
    dotnet build -c Release "$ROOT/stubs/SqlServer" -v q -nologo &&
    dotnet build "$ROOT/src/Project_Website.csproj" -v q -nologo
}

wait_port() {
    for _ in $(seq 1 120); do
        (echo >"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.5
    done
    echo "port $1 did not open" >&2
    return 1
}

start_all() {
    stop_all
    mkdir -p "$RUN" "$ROOT/src/Content/log"
    rm -f "$RUN/shop.sqlite"
    grep -q "mail.shop.example" /etc/hosts || echo "127.0.0.1 mail.shop.example" >>/etc/hosts
    dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" --port 14330 --db "$RUN/shop.sqlite" \
        --init "$ROOT/src/App_Data/Schema.sql" --init "$ROOT/src/App_Data/Seed.sql" >"$RUN/sqlserver.log" 2>&1 &
    echo $! >"$RUN/sqlserver.pid"
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$RUN/mail" >"$RUN/mail.log" 2>&1 &
    echo $! >"$RUN/mail.pid"
    MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT/src/" /socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
    echo $! >"$RUN/fastcgi.pid"
    nginx -p "$ROOT/" -c conf/nginx.conf
    wait_port 14330 && wait_port 25 && wait_port 9000 && wait_port 8080
}

stop_all() {
    mkdir -p "$RUN"
    [ -f "$RUN/nginx.pid" ] && nginx -p "$ROOT/" -c conf/nginx.conf -s stop 2>/dev/null
    for name in fastcgi mail sqlserver; do
        if [ -f "$RUN/$name.pid" ]; then
            kill "$(cat "$RUN/$name.pid")" 2>/dev/null
            rm -f "$RUN/$name.pid"
        fi
    done
    sleep 1
}
