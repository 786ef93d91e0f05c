# Capture script that SensorScanEngine runs on a sensor over SSH, as a command of the login shell
# (POSIX sh). The engine puts two lines before it:
#   INTERFACE  the wireless interface to capture on; empty for the first one found
#   MODE       auto, active or passive
# It writes the beacons and probe responses that the interface hears to stdout as radiotap pcap
# until the connection ends. Its exit code tells the engine what went wrong:
#   10  no such wireless interface
#   11  the interface is in use
#   12  the user may not capture on the interface
#   13  active mode needs scandump, which is not installed
#   14  the interface cannot capture in monitor mode

if [ -z "$INTERFACE" ]; then
    for wireless in /sys/class/net/*/wireless; do
        if [ -e "$wireless" ]; then
            INTERFACE=$(basename "$(dirname "$wireless")")
            break
        fi
    done
fi
if [ -z "$INTERFACE" ] || [ ! -e "/sys/class/net/$INTERFACE" ]; then
    exit 10
fi

# Active mode scans with scandump, which writes the scan results as radiotap pcap; auto mode uses
# it when it is installed, and listens in monitor mode otherwise.
if [ "$MODE" != passive ] && command -v scandump >/dev/null 2>&1; then
    exec scandump "$INTERFACE"
elif [ "$MODE" = active ]; then
    exit 13
fi

# tcpdump puts the interface in monitor mode (-I) and writes each packet as it comes (-U); its
# complaints tell what failed.
errors=$(mktemp)
tcpdump -i "$INTERFACE" -I -U -y IEEE802_11_RADIO -w - 'type mgt subtype beacon or type mgt subtype probe-resp' 2>"$errors"
status=$?
complaint=$(cat "$errors")
rm -f "$errors"
case "$complaint" in
    *"No such device"*) exit 10 ;;
    *"busy"*) exit 11 ;;
    *"ermission"*|*"not permitted"*) exit 12 ;;
    *"monitor mode"*|*"DLT"*) exit 14 ;;
esac
exit $status
