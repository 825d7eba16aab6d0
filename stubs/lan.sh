#!/bin/sh
# Stand-in for a real office LAN (replaces separate Windows PCs and a phone on one Ethernet
# segment): network namespaces joined by a bridge in namespace zr-lan, subnet 10.77.0.0/24,
# not connected to this machine's network (no uplink, no NAT, no default route).
#   lan.sh up                 build the LAN: pc1=10.77.0.11 pc2=10.77.0.12 pc3=10.77.0.13 device=10.77.0.20
#   lan.sh run HOST CMD...    run CMD in HOST's namespace (own HOME, folder, PID namespace, Xvfb)
#   lan.sh down               remove the namespaces and every process left in them (Xvfb too)
set -e
HOSTS="pc1 pc2 pc3 device"

addr()
{
    case $1 in
        pc1) echo 11 ;;
        pc2) echo 12 ;;
        pc3) echo 13 ;;
        device) echo 20 ;;
        *) echo "unknown host $1 (pc1, pc2, device)" >&2; exit 2 ;;
    esac
}

case $1 in
up)
    if ip netns list | grep -qw zr-lan; then
        echo "LAN is already up"
        exit 0
    fi
    ip netns add zr-lan
    ip -n zr-lan link set lo up
    ip -n zr-lan link add br0 type bridge
    ip -n zr-lan link set br0 up
    for h in $HOSTS; do
        ip netns add zr-$h
        # both ends are created inside the namespaces, never in this machine's own
        ip link add eth0 netns zr-$h type veth peer name $h netns zr-lan
        ip -n zr-lan link set $h master br0 up
        ip -n zr-$h link set lo up
        ip -n zr-$h addr add 10.77.0.$(addr $h)/24 broadcast 10.77.0.255 dev eth0
        ip -n zr-$h link set eth0 up
    done
    ;;
run)
    h=$2
    d=$(addr $h)
    shift 2
    dir=/tmp/zr-$h
    stubs=$(cd "$(dirname "$0")" && pwd)
    # each host has its own drive: its share folder /PriroRio is $dir/PriroRio, bound in its mount namespace
    mkdir -p $dir/home $dir/PriroRio /PriroRio
    sh "$(dirname "$0")/seed-registry.sh" $dir/home
    # Xvfb runs in the host's namespace, outside the PID namespace of CMD, until lan.sh down
    if ! [ -f $dir/xvfb.pid ] || ! kill -0 $(cat $dir/xvfb.pid) 2>/dev/null; then
        ip netns exec zr-$h Xvfb :$d -nolisten tcp -screen 0 1280x1024x24 > $dir/xvfb.log 2>&1 < /dev/null &
        i=0
        while ! [ -S /tmp/.X11-unix/X$d ] && [ $i -lt 50 ]; do
            sleep 0.1
            i=$((i + 1))
        done
        tr -d ' ' < /tmp/.X$d-lock > $dir/xvfb.pid
        # a desktop has a window manager: it keeps dialogs above the windows that own them
        ip netns exec zr-$h env DISPLAY=:$d openbox > $dir/wm.log 2>&1 < /dev/null &
        # withdraws what Mono hid before openbox mapped it (see desktop.py)
        ip netns exec zr-$h env DISPLAY=:$d /usr/bin/python3 "$stubs/desktop.py" > $dir/desktop.log 2>&1 < /dev/null &
    fi
    echo ":$d"
    cd $dir
    exec ip netns exec zr-$h env HOME=$dir/home DISPLAY=:$d PATH="$stubs/shell:$PATH" \
        unshare --pid --fork --mount-proc sh -c 'mount --bind "$0" /PriroRio && exec "$@"' $dir/PriroRio "$@"
    ;;
down)
    for h in $HOSTS lan; do
        if ip netns list | grep -qw zr-$h; then
            for p in $(ip netns pids zr-$h); do
                kill -9 $p 2>/dev/null || true
            done
            ip netns del zr-$h
        fi
        rm -f /tmp/zr-$h/xvfb.pid
        # Xvfb killed with -9 leaves its lock and socket, which would stop the next one
        [ $h = lan ] || rm -f /tmp/.X$(addr $h)-lock /tmp/.X11-unix/X$(addr $h)
    done
    ;;
*)
    echo "usage: lan.sh up | run pc1|pc2|pc3|device CMD... | down" >&2
    exit 2
    ;;
esac
