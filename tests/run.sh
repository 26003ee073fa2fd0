#!/usr/bin/env bash
# Builds the suite and runs its tests under Mono and Xvfb, with the server stand-ins started;
# ends with the line "N passed, N failed". Usage: bash tests/run.sh
set -u
cd "$(dirname "$0")/.."
missing=""
for package in mono-devel libmono-system-windows-forms4.0-cil libmono-system-data4.0-cil \
    libmono-system-servicemodel4.0a-cil libmono-system-runtime-serialization4.0-cil \
    libmono-system-configuration-install4.0-cil libmono-system-management4.0-cil \
    libmono-system-design4.0-cil libmono-system-serviceprocess4.0-cil libmono-system-xml-linq4.0-cil \
    libmono-windowsbase4.0-cil xvfb xauth; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null || exit 1
fi
dotnet build tests/Tests.csproj -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
if [ -f ../shared/limits ]; then python3 ../shared/limits || exit 1; fi

runner="$(ls -d ${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)"
work="$(mktemp -d)"
python3 stubs/sqlserver/tds_server.py "$work/sql" & sql_pid=$!
python3 stubs/services/services_server.py "$work/services.json" & services_pid=$!
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/8733) 2>/dev/null && break
    sleep 0.2
done

mkdir -p "$work/home"
HOME="$work/home" MONO_IOMAP=all MONO_REGISTRY_PATH="$work/registry" COMMERCE_SERVICES_DATA="$work/services.json" \
    xvfb-run -a -n $((100 + $$ % 400)) mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none -noappdomain \
    2>&1 | tee "$work/log"
kill "$sql_pid" "$services_pid" 2>/dev/null
wait 2>/dev/null

summary="$(grep -E "Total: [0-9]+" "$work/log" | tail -1)"
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
