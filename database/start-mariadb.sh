#!/usr/bin/env bash
# Starts a private MariaDB server for the programs and tests on 127.0.0.1:${MARIADB_PORT:-13306}, data under
# ${MARIADB_DIR:-/tmp/nex-mariadb}, with database `nex` and user nex/nex; loads the SQL files given as arguments.
set -euo pipefail
dir=${MARIADB_DIR:-/tmp/nex-mariadb}
port=${MARIADB_PORT:-13306}
sql() { mariadb --protocol=socket --socket="$dir/mysqld.sock" -uroot "$@"; }
if ! sql -e 'select 1' >/dev/null 2>&1; then
  rm -rf "$dir" && mkdir -p "$dir"
  mariadb-install-db --no-defaults --datadir="$dir/data" --user=root --auth-root-authentication-method=socket >/dev/null
  mariadbd --no-defaults --datadir="$dir/data" --socket="$dir/mysqld.sock" --port="$port" --bind-address=127.0.0.1 \
    --user=root --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" >/dev/null 2>&1 &
  for _ in $(seq 100); do sql -e 'select 1' >/dev/null 2>&1 && break; sleep 0.2; done
  sql -e "delete from mysql.global_priv where user = ''; flush privileges;
          create database if not exists nex character set utf8mb4;
          create user if not exists 'nex'@'%' identified by 'nex'; grant all on nex.* to 'nex'@'%';"
fi
for file in "$@"; do sql nex < "$file"; done
