#!/usr/bin/env bash
# Installs the PostgreSQL server where it is missing, starts it, and creates the role and the
# database that src/datastores.json names. Safe to run twice.
set -e
cd "$(dirname "$0")"
setting( ) { grep -o "$1=[^;\"]*" src/datastores.json | head -1 | cut -d= -f2 ; }
user=$(setting Username) pass=$(setting Password) db=$(setting Database)
if ! ls /usr/lib/postgresql/*/bin/postgres > /dev/null 2>&1 ; then
   apt-get update
   DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
# A server that was killed leaves a socket lock behind that keeps the next one from starting.
if pg_isready -q ; [ $? = 2 ] ; then rm -f /var/run/postgresql/.s.PGSQL.*.lock ; fi
service postgresql start
cd /
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -v user="$user" -v pass="$pass" -v db="$db" <<'SQL'
SELECT format('CREATE ROLE %I LOGIN PASSWORD %L', :'user', :'pass') WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'user') \gexec
SELECT format('CREATE DATABASE %I OWNER %I', :'db', :'user') WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = :'db') \gexec
SQL
