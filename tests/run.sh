#!/bin/bash
# Builds, then runs the tests under Xvfb in a network namespace that has only loopback up,
# with Mono's registry seeded as Windows holds it (stubs/seed-registry.sh). Prints "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
dotnet build tests/ZallaRia.Tests.csproj -v q -nologo || exit 1
export HOME=$(mktemp -d /tmp/zr-test.XXXX)
bash stubs/seed-registry.sh "$HOME" >/dev/null || exit 1
ns=zr-test-$$
ip netns add $ns && ip netns exec $ns ip link set lo up || exit 1
trap 'ip netns del $ns' EXIT
ip netns exec $ns env HOME="$HOME" xvfb-run -a -s "-screen 0 1280x1024x24" \
    dotnet test tests/ZallaRia.Tests.csproj --no-build -nologo --logger "console;verbosity=normal" 2>&1 | tee /tmp/zr-test.log
rc=${PIPESTATUS[0]}
passed=$(grep -cE '^\s+Passed ' /tmp/zr-test.log)
failed=$(grep -cE '^\s+Failed ' /tmp/zr-test.log)
echo "$passed passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
