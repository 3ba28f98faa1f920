#!/bin/bash
# Starts the registration program as a user runs it, under Mono: from the program's folder,
# through a copy of the mono binary named RendavanRegistration (so that the single-instance check
# sees it), with the settings the code needs here (culture, PROCESSOR_ARCHITECTURE, backslash
# paths, the sample WMI data) and the Mono registry kept under ~/.rendavan/registry between starts.
# Under Xvfb when there is no display.
set -e
root="$(cd "$(dirname "$0")/.." && pwd)"
app="$root/001_RendavanRegistration/bin/Debug/net48"
[ -f "$app/RendavanRegistration.exe" ] || dotnet build "$root/001_RendavanRegistration/RendavanRegistration.csproj" >/dev/null
runtime="$HOME/.rendavan/bin/RendavanRegistration"
if [ ! -x "$runtime" ]; then
  mkdir -p "$(dirname "$runtime")"
  cp "$(readlink -f "$(which mono)")" "$runtime"
fi
mkdir -p "$HOME/Desktop"
export LANG=en_US.UTF-8 PROCESSOR_ARCHITECTURE=${PROCESSOR_ARCHITECTURE:-AMD64} MONO_IOMAP=all
export WMI_DATA=${WMI_DATA:-$root/stubs/System.Management/wmi-sample.xml}
export MONO_REGISTRY_PATH=${MONO_REGISTRY_PATH:-$HOME/.rendavan/registry}
cd "$app"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" "$runtime" RendavanRegistration.exe "$@"
fi
exec "$runtime" RendavanRegistration.exe "$@"
