#!/usr/bin/env bash
# ./quarilio.sh test : starts PostgreSQL and Redis on localhost if they are not running, builds and runs all tests.
# ./quarilio.sh run  : the same services, the mail stand-in on 127.0.0.1:3025 and the API on http://127.0.0.1:5000.
set -euo pipefail
cd "$(dirname "$0")"

export DATABASE_URL="${DATABASE_URL:-postgres://quarilio:quarilio@localhost:5432/quarilio}"
export REDIS_URL="${REDIS_URL:-redis://localhost:6379}"

services() {
  if ! pg_isready -q -h localhost; then
    local version
    version=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
    pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main
    pg_ctlcluster "$version" main start
    until pg_isready -q -h localhost; do sleep 1; done
  fi
  if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'quarilio'\"" | grep -q 1; then
    su postgres -c "psql -c \"CREATE ROLE quarilio LOGIN CREATEDB PASSWORD 'quarilio'\""
    su postgres -c "createdb -O quarilio quarilio"
  fi
  redis-cli -h localhost ping >/dev/null 2>&1 || redis-server --bind 127.0.0.1 --port 6379 --save '' --daemonize yes
}

case "${1:-}" in
  test)
    services
    dotnet test QuariLio.slnx
    ;;
  run)
    services
    dotnet build QuariLio.slnx
    dotnet run --no-build --project stubs/SendGridStandIn -- --urls http://127.0.0.1:3025 --mailbox "$PWD/mailbox.jsonl" &
    trap 'kill $!' EXIT
    ASPNETCORE_ENVIRONMENT=Development dotnet run --no-build --project QuariLio.API -- --urls http://127.0.0.1:5000
    ;;
  *)
    echo "usage: $0 test|run" >&2
    exit 2
    ;;
esac
