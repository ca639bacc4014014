#!/usr/bin/env bash
# EvlaRix on this machine: Mono 6.8's fastcgi-mono-server4 behind nginx, PostgreSQL 15 in .run/pg.
#   ./evlarix.sh start   install what is missing, build, load db/ into a new database, start, print the address
#   ./evlarix.sh stop    stop what start started
#   ./evlarix.sh test    start, build and run tests/EvlaRix.Tests, stop; last line "N passed, N failed"
# Settings: settings.env. Run as root (apt-get, and PostgreSQL runs as the postgres user).
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
cd "$ROOT"
# shellcheck source=settings.env
. "$ROOT/settings.env"
RUN="$ROOT/.run"
WEB="$ROOT/web"
URL="http://127.0.0.1:$EVLARIX_PORT"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1 DOTNET_SKIP_FIRST_TIME_EXPERIENCE=1

say() { echo "evlarix: $*"; }
die() { echo "evlarix: $*" >&2; exit 1; }

# --- what a new machine lacks --------------------------------------------------------------------

pg_bin() { ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1 || true; }

install_missing() {
    local need=()
    { command -v mono && command -v mcs; } >/dev/null || need+=(mono-devel)
    command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
    command -v nginx >/dev/null || need+=(nginx-light)
    [ -x "$(pg_bin)/initdb" ] && command -v psql >/dev/null || need+=(postgresql)
    command -v npm >/dev/null || need+=(npm)
    command -v curl >/dev/null || need+=(curl)
    # System.Drawing on Mono (the image manager's resize and crop, the media stand-in's image sizes)
    ls /usr/lib/libgdiplus.so* /usr/lib/*/libgdiplus.so* 2>/dev/null | grep -q . || need+=(libgdiplus)
    if [ ${#need[@]} -gt 0 ]; then
        say "installing ${need[*]}"
        # Keep the packages' own services (PostgreSQL's main cluster, nginx on port 80) from starting.
        local policy=""
        if [ ! -e /usr/sbin/policy-rc.d ]; then
            policy=/usr/sbin/policy-rc.d
            printf '#!/bin/sh\nexit 101\n' > "$policy"
            chmod +x "$policy"
        fi
        export DEBIAN_FRONTEND=noninteractive
        apt-get update -q
        apt-get install -y -q "${need[@]}"
        [ -z "$policy" ] || rm -f "$policy"
    fi
    command -v dotnet >/dev/null || die "the .NET SDK (dotnet) is not on PATH"
}

# --- build ---------------------------------------------------------------------------------------

web_packages() {
    # jQuery and superfish come from npm (WEB's web/package.json); the site serves copies in web/Js.
    [ -f "$WEB/package.json" ] || return 0
    say "npm install (web/package.json)"
    (cd "$WEB" && npm install --no-audit --no-fund --loglevel=error)
    local copy="$WEB/copy-packages.txt"
    [ -f "$copy" ] || return 0
    local from to
    while read -r from to; do
        case "$from" in ''|'#'*) continue ;; esac
        mkdir -p "$(dirname "$WEB/$to")"
        cp "$WEB/node_modules/$from" "$WEB/$to"
    done < "$copy"
}

build() {
    say "building src/EvlaRix.csproj into web/bin"
    dotnet build "$ROOT/src/EvlaRix.csproj" -c Release -nologo -v q -clp:ErrorsOnly
    say "building stubs/SchedulerService"
    dotnet build "$ROOT/stubs/SchedulerService/SchedulerService.csproj" -c Release -nologo -v q -clp:ErrorsOnly
    say "building stubs/DbIpService"
    dotnet build "$ROOT/stubs/DbIpService/DbIpService.csproj" -c Release -nologo -v q -clp:ErrorsOnly
}

# --- the connection string, and the folders that web/Web.config names ------------------------------

# A path of Web.config: ~/x and x are under web/, /x stays.
web_path() {
    case "$1" in
        /*) echo "$1" ;;
        '~/'*) echo "$WEB/${1#\~/}" ;;
        *) echo "$WEB/$1" ;;
    esac
}

site_folders() {
    local config="$WEB/Web.config" dir log code
    cat > "$WEB/connectionStrings.config" <<EOF
<?xml version="1.0" encoding="utf-8"?>
<!-- Written by evlarix.sh start from settings.env. -->
<connectionStrings>
  <add name="VerticalPlatform" providerName="Npgsql"
       connectionString="Host=127.0.0.1;Port=$EVLARIX_PG_PORT;Initial Catalog=$EVLARIX_DB;Username=$EVLARIX_DB_USER;Password=$EVLARIX_DB_PASSWORD;Pooling=true" />
</connectionStrings>
EOF
    cat > "$WEB/appSettings.config" <<EOF
<?xml version="1.0" encoding="utf-8"?>
<!-- Written by evlarix.sh start from settings.env: the addresses of the platform's background services' stand-ins. -->
<appSettings>
  <add key="VerticalPlatform.SchedulerService.WcfService.BaseUrl" value="http://127.0.0.1:$EVLARIX_SCHEDULER_PORT" />
  <add key="VerticalPlatform.SpiderService.DBIP.BaseUrl" value="http://127.0.0.1:$EVLARIX_DBIP_PORT/" />
  <add key="VerticalPlatform.SpiderService.WcfService.BaseUrl" value="http://127.0.0.1:$EVLARIX_SCHEDULER_PORT" />
  <add key="ProductUploadFolder" value="$WEB/App_Data/uploads/" />
</appSettings>
EOF
    [ -f "$config" ] || return 0
    dir="$(sed -n 's/.*pickupDirectoryLocation="\([^"]*\)".*/\1/p' "$config" | head -n 1)"
    [ -z "$dir" ] || mkdir -p "$(web_path "$dir")"
    log="$(sed -n 's/.*key="LogFilePath"[^>]*value="\([^"]*\)".*/\1/p' "$config" | head -n 1)"
    [ -z "$log" ] || mkdir -p "$(dirname "$(web_path "$log")")"
    # The media folder (VpMediaFolder), with a folder for each site code that db/seed.sql sets.
    dir="$(sed -n 's/.*key="VpMediaFolder"[^>]*value="\([^"]*\)".*/\1/p' "$config" | head -n 1)"
    [ -z "$dir" ] || for code in $(sed -n "s/.*SET site_code = '\([^']*\)'.*/\1/p" "$ROOT/db/seed.sql"); do
        mkdir -p "$(web_path "$dir")/$code"
    done
}

# --- PostgreSQL ----------------------------------------------------------------------------------

pg_data() {
    # The cluster lives in .run/pg; where the postgres user can't reach the checkout (a checkout under
    # /root), in a folder of its own home named after the checkout.
    if [ -f "$RUN/pgdata" ]; then cat "$RUN/pgdata"; return; fi
    local data="$RUN/pg"
    mkdir -p "$data"
    chown postgres:postgres "$data"
    chmod 700 "$data"
    if ! as_postgres test -w "$data"; then
        rmdir "$data"
        data="$(getent passwd postgres | cut -d: -f6)/evlarix-$(echo "$ROOT" | md5sum | cut -c1-8)"
        mkdir -p "$data"
        chown postgres:postgres "$data"
        chmod 700 "$data"
    fi
    echo "$data" > "$RUN/pgdata"
    echo "$data"
}

as_postgres() { (cd / && runuser -u postgres -- "$@"); }

pg_start() {
    local bin data
    bin="$(pg_bin)"
    data="$(pg_data)"
    if [ ! -f "$data/PG_VERSION" ]; then
        say "creating the PostgreSQL cluster in $data"
        as_postgres "$bin/initdb" -D "$data" -U postgres -A trust -E UTF8 --locale=C > "$RUN/initdb.log"
        cat >> "$data/postgresql.conf" <<EOF
# EvlaRix: a development cluster on loopback, made anew with each start's database
listen_addresses = '127.0.0.1'
unix_socket_directories = ''
fsync = off
EOF
    fi
    say "starting PostgreSQL on 127.0.0.1:$EVLARIX_PG_PORT"
    as_postgres "$bin/pg_ctl" -D "$data" -l "$data/server.log" -o "-p $EVLARIX_PG_PORT" -w -t 60 start > /dev/null \
        || { tail -n 20 "$data/server.log" >&2; die "PostgreSQL did not start"; }
}

pg_stop() {
    [ -f "$RUN/pgdata" ] || return 0
    local bin data
    bin="$(pg_bin)"
    data="$(cat "$RUN/pgdata")"
    [ -x "$bin/pg_ctl" ] && [ -f "$data/PG_VERSION" ] || return 0
    if as_postgres "$bin/pg_ctl" -D "$data" status > /dev/null 2>&1; then
        say "stopping PostgreSQL"
        as_postgres "$bin/pg_ctl" -D "$data" -m fast -w stop > /dev/null
    fi
}

psql_as() {
    local user="$1" db="$2"
    shift 2
    PGPASSWORD="$EVLARIX_DB_PASSWORD" psql -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$EVLARIX_PG_PORT" -U "$user" -d "$db" "$@"
}

db_load() {
    say "loading db/schema.sql and db/seed.sql into a new database $EVLARIX_DB"
    psql_as postgres postgres <<EOF
SET client_min_messages = warning;
DO \$\$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$EVLARIX_DB_USER') THEN
        CREATE ROLE $EVLARIX_DB_USER LOGIN PASSWORD '$EVLARIX_DB_PASSWORD';
    END IF;
END \$\$;
DROP DATABASE IF EXISTS $EVLARIX_DB WITH (FORCE);
CREATE DATABASE $EVLARIX_DB OWNER $EVLARIX_DB_USER ENCODING 'UTF8' TEMPLATE template0;
EOF
    local f
    for f in db/schema.sql db/seed.sql; do
        [ -f "$ROOT/$f" ] || die "$f is missing"
        psql_as "$EVLARIX_DB_USER" "$EVLARIX_DB" -f "$ROOT/$f" > /dev/null
    done
    # The bulk e-mail provider's stand-in keeps lists and campaigns of this database's sites and campaigns: a new database, a new provider.
    rm -rf "$WEB/App_Data/BulkEmailProvider"
}

# --- the scheduler service's stand-in (stubs/SchedulerService) ----------------------------------------

scheduler_start() {
    say "starting the scheduler service stand-in on 127.0.0.1:$EVLARIX_SCHEDULER_PORT"
    nohup mono "$ROOT/stubs/SchedulerService/bin/Release/net48/SchedulerService.exe" "$EVLARIX_SCHEDULER_PORT" \
        "Host=127.0.0.1;Port=$EVLARIX_PG_PORT;Database=$EVLARIX_DB;Username=$EVLARIX_DB_USER;Password=$EVLARIX_DB_PASSWORD" \
        "$WEB/App_Data/uploads/" < /dev/null > "$RUN/scheduler.log" 2>&1 &
    echo $! > "$RUN/scheduler.pid"
}

# --- the DB-IP look-up service's stand-in (stubs/DbIpService) ---------------------------------------------

dbip_start() {
    say "starting the DB-IP service stand-in on 127.0.0.1:$EVLARIX_DBIP_PORT"
    nohup mono "$ROOT/stubs/DbIpService/bin/Release/net48/DbIpService.exe" "$EVLARIX_DBIP_PORT" "$ROOT/stubs/DbIpService/ranges.csv" \
        < /dev/null > "$RUN/dbip.log" 2>&1 &
    echo $! > "$RUN/dbip.pid"
}

# --- fastcgi-mono-server4 and nginx --------------------------------------------------------------

# The pid in a pid file, when that process still runs the named program.
running_pid() {
    local file="$1" name="$2" pid
    [ -f "$file" ] || return 1
    pid="$(cat "$file")"
    [ -n "$pid" ] && [ -r "/proc/$pid/cmdline" ] && tr '\0' ' ' < "/proc/$pid/cmdline" | grep -q "$name" && echo "$pid"
}

stop_pid() {
    local file="$1" name="$2" signal="$3" pid i
    if pid="$(running_pid "$file" "$name")"; then
        say "stopping $name ($pid)"
        kill "-$signal" "$pid" 2> /dev/null || true
        for i in $(seq 1 50); do
            [ -d "/proc/$pid" ] || break
            sleep 0.2
        done
        [ ! -d "/proc/$pid" ] || kill -KILL "$pid" 2> /dev/null || true
    fi
    rm -f "$file"
}

# Mono's time zones (TZDIR): the system's, and the Windows ids that the code names (AddCampaignSchedule's default).
time_zones() {
    local dir="$RUN/zoneinfo" entry
    mkdir -p "$dir"
    for entry in /usr/share/zoneinfo/*; do
        ln -sfn "$entry" "$dir/$(basename "$entry")"
    done
    ln -sfn /usr/share/zoneinfo/America/Los_Angeles "$dir/Pacific Standard Time"
}

fastcgi_start() {
    say "starting fastcgi-mono-server4 on 127.0.0.1:$EVLARIX_FASTCGI_PORT for $WEB"
    : > "$RUN/fastcgi.log"
    time_zones
    TZDIR="$RUN/zoneinfo" nohup fastcgi-mono-server4 --applications="/:$WEB" --socket="tcp:127.0.0.1:$EVLARIX_FASTCGI_PORT" \
        --logfile="$RUN/fastcgi.log" --loglevels=Standard < /dev/null > "$RUN/fastcgi.out" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
}

nginx_conf() {
    mkdir -p "$RUN/nginx"
    cat > "$RUN/nginx.conf" <<EOF
# Made by evlarix.sh start: the site on 127.0.0.1:$EVLARIX_PORT, static files from web/, the rest to Mono.
user root;
worker_processes 2;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    default_type application/octet-stream;
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/nginx/body;
    fastcgi_temp_path $RUN/nginx/fastcgi;
    proxy_temp_path $RUN/nginx/proxy;
    uwsgi_temp_path $RUN/nginx/uwsgi;
    scgi_temp_path $RUN/nginx/scgi;
    client_max_body_size 100m;
    server {
        listen 127.0.0.1:$EVLARIX_PORT;
        server_name localhost;
        root $WEB;
        location ~* ^/bin/ { return 404; }
        location ~* \.(js|css|png|gif|jpe?g|ico|svg|woff2?|ttf|eot|htm|html|txt|map)\$ {
            try_files \$uri @mono;
        }
        location / {
            try_files /nonexistent @mono;
        }
        location @mono {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_read_timeout 300s;
            # The campaign deployment streams its progress (CampaignDeployProgress.aspx).
            fastcgi_buffering off;
            fastcgi_pass 127.0.0.1:$EVLARIX_FASTCGI_PORT;
        }
    }
}
EOF
}

nginx_start() {
    nginx_conf
    say "starting nginx on 127.0.0.1:$EVLARIX_PORT"
    nginx -e "$RUN/nginx-error.log" -p "$RUN/" -c "$RUN/nginx.conf"
}

wait_for_site() {
    local probe="${EVLARIX_PROBE:-/Login.aspx}" code i
    say "waiting for $URL$probe (Mono compiles the pages on the first request)"
    for i in $(seq 1 150); do
        code="$(curl -s -o /dev/null -w '%{http_code}' --max-time 120 "$URL$probe" || true)"
        [ "$code" = 200 ] && return 0
        running_pid "$RUN/fastcgi.pid" fastcgi-mono-server4 > /dev/null \
            || { tail -n 30 "$RUN/fastcgi.out" >&2; die "fastcgi-mono-server4 stopped"; }
        sleep 2
    done
    tail -n 30 "$RUN/fastcgi.log" "$RUN/nginx-error.log" >&2 || true
    die "the site did not answer at $URL$probe (last HTTP status: $code)"
}

# --- commands ------------------------------------------------------------------------------------

cmd_stop() {
    stop_pid "$RUN/nginx.pid" nginx QUIT
    stop_pid "$RUN/fastcgi.pid" fastcgi-mono-server4 TERM
    stop_pid "$RUN/scheduler.pid" SchedulerService.exe TERM
    stop_pid "$RUN/dbip.pid" DbIpService.exe TERM
    pg_stop
}

cmd_start() {
    [ "$(id -u)" = 0 ] || die "run as root (apt-get; PostgreSQL runs as the postgres user)"
    mkdir -p "$RUN"
    cmd_stop
    install_missing
    web_packages
    build
    site_folders
    pg_start
    db_load
    scheduler_start
    dbip_start
    fastcgi_start
    nginx_start
    wait_for_site
    say "EvlaRix is running at $URL/"
}

# A count of the runner's xml summary (the <assembly> element).
xml_count() { sed -n "s/.*<assembly [^>]* $1=\"\([0-9]*\)\".*/\1/p" "$2" | head -n 1; }

cmd_test() {
    local result="$RUN/test-results.xml" runner passed failed errors rc=0
    mkdir -p "$RUN"
    rm -f "$result"
    # A start of its own (a child process), so that a failed start still ends in the count line.
    if "$ROOT/evlarix.sh" start; then
        say "loading the tests' data (tests/EvlaRix.Tests/data.sql)"
        psql_as "$EVLARIX_DB_USER" "$EVLARIX_DB" -f "$ROOT/tests/EvlaRix.Tests/data.sql" > /dev/null || rc=1
        say "building tests/EvlaRix.Tests"
        dotnet build "$ROOT/tests/EvlaRix.Tests/EvlaRix.Tests.csproj" -c Release -nologo -v q -clp:ErrorsOnly || rc=1
        runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
        runner="${runner%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
        if [ "$rc" = 0 ]; then
            EVLARIX_URL="$URL" EVLARIX_ROOT="$ROOT" mono "$runner" \
                "$ROOT/tests/EvlaRix.Tests/bin/Release/net48/EvlaRix.Tests.dll" -noshadow -parallel none -xml "$result" || rc=1
        fi
    else
        rc=1
    fi
    cmd_stop || true
    passed=0
    failed=0
    if [ -f "$result" ]; then
        passed="$(xml_count passed "$result")"
        failed="$(xml_count failed "$result")"
        errors="$(xml_count errors "$result")"
        failed=$(( ${failed:-0} + ${errors:-0} ))
        passed=${passed:-0}
    fi
    # No test run at all (the start, the data or the build failed) counts as a failure.
    [ $(( passed + failed )) -gt 0 ] || failed=1
    [ "$failed" = 0 ] || rc=1
    echo "$passed passed, $failed failed"
    return "$rc"
}

case "${1:-}" in
    start) cmd_start ;;
    stop) cmd_stop ;;
    test) cmd_test ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
