#!/usr/bin/env bash
# Builds and runs every test of the solution. The RemoteAgent and sensor tests reach a sensor over
# SSH: here the sensor is this machine, an OpenSSH server from Debian on 127.0.0.1 with a test user
# whose password is made anew each run. On a fresh machine this installs what that needs.
set -euo pipefail
cd "$(dirname "$0")/.."

if [ ! -x /usr/sbin/sshd ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null
fi

export SENSOR_TEST_HOST=127.0.0.1
export SENSOR_TEST_PORT=${SENSOR_TEST_PORT:-2222}
export SENSOR_TEST_USER=sensortest
export SENSOR_TEST_PASSWORD=$(head -c 12 /dev/urandom | od -An -tx1 | tr -d ' \n')
# The sensor's capture tool is the stand-in in stubs/sensor, first in the PATH of its sessions: it
# streams the capture that the tests write to this file. Both are put where the test user can read
# them, wherever this checkout lies.
umask 022
export SENSOR_TEST_CAPTURE=/tmp/wifiexplorer-sensor-capture.pcap
SENSOR_TEST_TOOLS=/tmp/wifiexplorer-sensor-tools
rm -rf "$SENSOR_TEST_TOOLS"
cp -r stubs/sensor "$SENSOR_TEST_TOOLS"
id "$SENSOR_TEST_USER" >/dev/null 2>&1 || useradd -m -s /bin/bash "$SENSOR_TEST_USER"
echo "$SENSOR_TEST_USER:$SENSOR_TEST_PASSWORD" | chpasswd
mkdir -p /run/sshd
ssh-keygen -A >/dev/null
/usr/sbin/sshd -p "$SENSOR_TEST_PORT" -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes \
    -o PidFile=/tmp/wifiexplorer-test-sshd.pid \
    -o "SetEnv=PATH=$SENSOR_TEST_TOOLS:/usr/bin:/bin SENSOR_CAPTURE_FILE=$SENSOR_TEST_CAPTURE"
trap 'kill "$(cat /tmp/wifiexplorer-test-sshd.pid)" 2>/dev/null || true' EXIT

dotnet test WiFiExplorer.sln "$@"
