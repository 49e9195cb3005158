#!/usr/bin/env bash
# Builds and starts the web console on http://127.0.0.1:8080/: installs the Debian packages it
# needs, starts MariaDB (creating the database from db/ when it is missing), snmpd on 127.0.0.1,
# fastcgi-mono-server4 on 127.0.0.1:9000 and nginx in front of it.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
export MONO_IOMAP=all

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
if ! mysql -e 'USE welteno' >/dev/null 2>&1; then
    mysql -e 'CREATE DATABASE welteno CHARACTER SET utf8mb4'
    for f in db/*.sql; do mysql welteno < "$f"; done
fi
mysql -e "CREATE USER IF NOT EXISTS 'welteno'@'127.0.0.1' IDENTIFIED BY 'welteno';
          CREATE USER IF NOT EXISTS 'welteno'@'localhost' IDENTIFIED BY 'welteno';
          GRANT ALL ON welteno.* TO 'welteno'@'127.0.0.1';
          GRANT ALL ON welteno.* TO 'welteno'@'localhost';"

# snmpd: the SNMP device the console talks to
cp conf/snmpd.conf /etc/snmp/snmpd.conf
pkill -x snmpd && sleep 1 || true
snmpd -Lf /tmp/welteno-snmpd.log 2>/dev/null

# the site
dotnet build Welteno.csproj -c Release -nologo -v q
pkill -f fastcgi-mono-server4 || true
if [ -f /tmp/welteno-nginx.pid ]; then kill "$(cat /tmp/welteno-nginx.pid)" 2>/dev/null || true; sleep 1; fi
sed "s|WEBROOT|$ROOT/web|" conf/nginx.conf > /tmp/welteno-nginx.conf
nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:9000 /loglevels=Standard \
    > /tmp/welteno-fastcgi.log 2>&1 &
nginx -c /tmp/welteno-nginx.conf
for i in $(seq 60); do
    curl -s -o /dev/null -H 'Accept-Language: en-US' http://127.0.0.1:8080/logon.aspx && break
    sleep 2
done
echo "Web console: http://127.0.0.1:8080/  (account admin, password admin)"
