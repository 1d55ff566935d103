#!/usr/bin/env bash
# Installs what is missing from Debian, starts a MariaDB server of the tests' own (its own data folder
# and port, so no user data is touched), loads db/schema.sql, builds and runs the tests under Xvfb.
set -u
cd "$(dirname "$0")/.."
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mariadbd >/dev/null || need="$need mariadb-server"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
if [ -n "$need" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need || exit 1
fi
db=/tmp/enterprise-test-db
port=${ENTERPRISE_TEST_DB_PORT:-3307}
[ -f $db/pid ] && kill "$(cat $db/pid)" 2>/dev/null && sleep 2
rm -rf $db && mkdir -p $db
mariadb-install-db --no-defaults --datadir=$db/data --user=root --auth-root-authentication-method=normal >$db/install.log 2>&1 || { cat $db/install.log; exit 1; }
mariadbd --no-defaults --datadir=$db/data --socket=$db/sock --port=$port --bind-address=127.0.0.1 --user=root --pid-file=$db/pid >$db/log 2>&1 &
for i in $(seq 60); do mariadb-admin --no-defaults -S $db/sock -uroot ping >/dev/null 2>&1 && break; sleep 1; done
mariadb --no-defaults -S $db/sock -uroot < db/schema.sql || { cat $db/log; exit 1; }
export ENTERPRISE_TEST_DB_PORT=$port
xvfb-run -a dotnet test tests/Enterprise.Tests.csproj --logger "console;verbosity=normal" "$@" 2>&1 | tee $db/test.log
status=${PIPESTATUS[0]}
echo "$(grep -oP '^\s+Passed: \K\d+' $db/test.log || echo 0) passed, $(grep -oP '^\s+Failed: \K\d+' $db/test.log || echo 0) failed"
kill "$(cat $db/pid)" 2>/dev/null
exit $status
