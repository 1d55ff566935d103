#!/usr/bin/env bash
# Starts the program: installs what is missing from Debian, starts MariaDB and CUPS with its PDF
# printer, loads db/schema.sql, builds, and runs the program with Mono (under Xvfb without a display).
set -e
cd "$(dirname "$0")"
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mariadbd >/dev/null || need="$need mariadb-server"
command -v cupsd >/dev/null || need="$need cups"
[ -f /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd ] || need="$need printer-driver-cups-pdf"
[ -n "${DISPLAY:-}" ] || command -v xvfb-run >/dev/null || need="$need xvfb xauth"
if [ -n "$need" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
pgrep -x cupsd >/dev/null || service cups start
lpstat -p PDF >/dev/null 2>&1 || { lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd; lpoptions -d PDF; }
mariadb < db/schema.sql
dotnet build src/Enterprise.csproj -v q -nologo
cd src/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then exec mono Enterprise.exe; else exec xvfb-run -a mono Enterprise.exe; fi
