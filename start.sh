#!/usr/bin/env bash
# Builds and starts the web console on http://127.0.0.1:8080/: installs the Debian packages it
# needs, starts MariaDB (creating the database from db/ when it is missing), snmpd on 127.0.0.1,
# fastcgi-mono-server4 on 127.0.0.1:9000 and nginx in front of it.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
PORT=${PORT:-8080}            # the site
FCGI_PORT=${FCGI_PORT:-9000}  # fastcgi-mono-server4 behind nginx

PKGS="mono-complete mono-fastcgi-server4 nginx-light mariadb-server snmp snmpd"
missing=""
for p in $PKGS; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

# MariaDB
if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start >/dev/null || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
if [ -n "${WELTENO_FRESH_DB:-}" ]; then mysql -e 'DROP DATABASE IF EXISTS welteno'; fi
if ! mysql -e 'USE welteno' >/dev/null 2>&1; then
    mysql -e 'CREATE DATABASE welteno CHARACTER SET utf8mb4'
    for f in db/*.sql; do mysql welteno < "$f"; done
fi
mysql -e "CREATE USER IF NOT EXISTS 'welteno'@'127.0.0.1' IDENTIFIED BY 'welteno';
          CREATE USER IF NOT EXISTS 'welteno'@'localhost' IDENTIFIED BY 'welteno';
          GRANT ALL ON welteno.* TO 'welteno'@'127.0.0.1';
          GRANT ALL ON welteno.* TO 'welteno'@'localhost';"

# snmpd: the SNMP device the console talks to
if ! pgrep -x snmpd >/dev/null; then
    cp conf/snmpd.conf /etc/snmp/snmpd.conf
    snmpd -Lf /tmp/welteno-snmpd.log 2>/dev/null
fi

# the site
dotnet build Welteno.csproj -c Release -nologo -v q
RUN=/tmp/welteno-$PORT
mkdir -p $RUN
for pidfile in $RUN/fastcgi.pid $RUN/nginx.pid; do
    if [ -f $pidfile ]; then kill "$(cat $pidfile)" 2>/dev/null || true; fi
done
sleep 1
sed "s|WEBROOT|$ROOT/web|; s|RUN|$RUN|g; s|SITE_PORT|$PORT|; s|FCGI_PORT|$FCGI_PORT|" conf/nginx.conf > $RUN/nginx.conf
nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FCGI_PORT /loglevels=Standard \
    > $RUN/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
nginx -c $RUN/nginx.conf
for i in $(seq 60); do
    curl -sf -o /dev/null -m 120 -H 'Accept-Language: en-US' http://127.0.0.1:$PORT/logon.aspx && break
    sleep 2
done
echo "Web console: http://127.0.0.1:$PORT/  (account admin, password admin)"
