#!/bin/bash
# Starts the registration program as a user runs it, under Mono: from the program's folder,
# through a copy of the mono binary named RendavanRegistration (so that the single-instance check
# sees it), with the settings the code needs here (culture, PROCESSOR_ARCHITECTURE, backslash
# paths, the sample WMI data) and the Mono registry kept under ~/.rendavan/registry between starts.
# It points the program at the web server stand-in on this machine (host names in /etc/hosts,
# baseRegUrl and eCouponBaseUrl in the registry), seeds the sample machine's brand and locale in
# the registry, and starts that server when it is not running (its log and registrations.txt in
# ~/.rendavan). Under Xvfb when there is no display.
set -e
root="$(cd "$(dirname "$0")/.." && pwd)"
app="$root/RendavanRegistration/bin/Debug/net48"
[ -f "$app/RendavanRegistration.exe" ] || dotnet build "$root/RendavanRegistration/RendavanRegistration.csproj" >/dev/null
runtime="$HOME/.rendavan/bin/RendavanRegistration"
if [ ! -x "$runtime" ]; then
  mkdir -p "$(dirname "$runtime")"
  cp "$(readlink -f "$(which mono)")" "$runtime"
fi
mkdir -p "$HOME/Desktop"
export LANG=en_US.UTF-8 PROCESSOR_ARCHITECTURE=${PROCESSOR_ARCHITECTURE:-AMD64} MONO_IOMAP=all
export WMI_DATA=${WMI_DATA:-$root/stubs/System.Management/wmi-sample.xml}
export MONO_REGISTRY_PATH=${MONO_REGISTRY_PATH:-$HOME/.rendavan/registry}

# Host names of the registration and eCoupon servers -> this machine (OFFLINE=1: unmapped).
if [ -n "$OFFLINE" ]; then
  hosts="$(grep -v "www.evritra.com" /etc/hosts)"
  echo "$hosts" > /etc/hosts
elif ! grep -q "www.evritra.com" /etc/hosts; then
  echo "127.0.0.1 www.evritra.com registration.example shop.example" >> /etc/hosts
fi
# Registry settings that point the program at the server stand-in.
# REG_URL and ECOUPON_URL may name others (e.g. a path the server answers with 404).
# Also the sample machine's own facts: its brand (HKLM, 1 = Evritra) and locale (HKCU, en-US).
python3 - "$MONO_REGISTRY_PATH/LocalMachine/software/evritra" "$HOME/.mono/registry/CurrentUser" \
  "${REG_URL:-http://registration.example/cgi-bin/OOBEXPv2.cgi?}" \
  "${ECOUPON_URL:-http://shop.example/ISS_Static/merchandising/ecoupon/}" <<'PY'
import os, sys, xml.etree.ElementTree as ET
def seed(path, settings):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    root = ET.parse(path).getroot() if os.path.exists(path) else ET.Element("values")
    for name, value in settings.items():
        node = next((v for v in root.findall("value") if v.get("name") == name), None)
        if node is None:
            node = ET.SubElement(root, "value", name=name, type="string")
        node.text = value
    ET.ElementTree(root).write(path)
seed(sys.argv[1] + "/registration/rendavan/values.xml", {"baseRegUrl": sys.argv[3], "eCouponBaseUrl": sys.argv[4]})
seed(sys.argv[1] + "/machineinfo/values.xml", {"Brand": "1"})
seed(sys.argv[2] + "/control panel/international/values.xml", {"locale": "00000409"})
PY
"$root/stubs/setup-printer.sh" >/dev/null
server="$root/stubs/RegistrationServer/bin/Debug/net48/RegistrationServer.exe"
[ -f "$server" ] || dotnet build "$root/stubs/RegistrationServer/RegistrationServer.csproj" >/dev/null
if ! pgrep -f RegistrationServer.exe >/dev/null; then
  (cd "$HOME/.rendavan" && nohup mono "$server" > server.log 2>&1 &)
  sleep 1
fi

cd "$app"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" "$runtime" RendavanRegistration.exe "$@"
fi
exec "$runtime" RendavanRegistration.exe "$@"
