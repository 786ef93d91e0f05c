# Sensor diagnostics, run over SSH by the program's Sensors settings (SensorDiagnostics).
# Checks on this sensor what a capture needs: a wireless interface, the capture tool and the
# rights to capture. Prints one line per check; a failed check is marked *x*, which the
# diagnostics window shows in red. Plain sh, ASCII only.

pass() {
    echo "[ok] $1"
}

fail() {
    echo "[*x*] $1"
}

echo "Sensor: $(uname -n), $(uname -s) $(uname -r) $(uname -m)"

# A wireless interface is one the kernel drives as 802.11.
interfaces=""
for path in /sys/class/net/*; do
    if [ -d "$path/wireless" ] || [ -e "$path/phy80211" ]; then
        interfaces="$interfaces ${path##*/}"
    fi
done
if [ -n "$interfaces" ]; then
    pass "Wireless interface:$interfaces"
else
    fail "Wireless interface: none found"
fi

# Passive mode captures with tcpdump; Active mode scans with scandump, which Auto mode uses
# when it is there.
if tool=$(command -v tcpdump); then
    pass "Capture tool: $tool"
else
    fail "Capture tool: tcpdump not found"
fi
if tool=$(command -v scandump); then
    pass "Active scan tool: $tool"
else
    echo "[--] Active scan tool: scandump not found (needed for Active mode only)"
fi

# The capture runs tcpdump as the login user, which needs root or tcpdump holding the capture
# capabilities.
if [ "$(id -u)" -eq 0 ]; then
    pass "Rights: running as root"
elif tool=$(command -v tcpdump) && command -v getcap >/dev/null 2>&1 && getcap "$tool" | grep -q cap_net_raw; then
    pass "Rights: $(id -un) may capture through $tool's capabilities"
else
    fail "Rights: $(id -un) is not root and tcpdump has no capture capabilities"
fi
