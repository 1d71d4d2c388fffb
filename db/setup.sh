#!/usr/bin/env bash
# Installs what is missing, starts PostgreSQL and creates both databases afresh with their schema.
# With a folder (example), its pajek-data.sql and abraxas-data.sql are loaded after the schema.
set -euo pipefail
cd "$(dirname "$0")/.."
need=""
for p in mono-complete postgresql odbc-postgresql unixodbc xvfb xauth; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main
pg_ctlcluster "$ver" main start 2>/dev/null || true
until pg_isready -q -h localhost; do sleep 1; done
su postgres -c "psql -q" <<'SQL'
DROP DATABASE IF EXISTS pajek;
DROP DATABASE IF EXISTS abraxas;
DO $$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'stockinv') THEN
  CREATE ROLE stockinv LOGIN PASSWORD 'stockinv'; END IF; END $$;
CREATE DATABASE pajek OWNER stockinv;
CREATE DATABASE abraxas OWNER stockinv;
SQL
export PGPASSWORD=stockinv
data=${1:+$1/pajek-data.sql}
cat db/pajek.sql stubs/convert.sql $data | psql -q -v ON_ERROR_STOP=1 -h localhost -U stockinv pajek
cat db/abraxas.sql ${1:+$1/abraxas-data.sql} | psql -q -v ON_ERROR_STOP=1 -h localhost -U stockinv abraxas
