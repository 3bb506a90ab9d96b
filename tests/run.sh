#!/bin/bash
# Builds the program and its tests, mounts a scratch folder as a small drive (Mono lists mount
# points as drives; the mount needs root) and runs the tests under a virtual X display.
set -e
cd "$(dirname "$0")/.."
xbuild /nologo /verbosity:minimal tests/DiskSlicer.Tests.csproj
scratch=$(mktemp -d)
drive=$(mktemp -d /mnt/diskslicer-test.XXXX)
mount --bind "$scratch" "$drive"
trap 'umount "$drive"; rmdir "$drive"; rm -rf "$scratch"' EXIT
status=0
DISKSLICER_TEST_DRIVE=$drive xvfb-run -a nunit-console -nologo tests/bin/Debug/DiskSlicer.Tests.dll \
    -xml=tests/bin/TestResult.xml || status=$?
read total errors failures < <(sed -n 's/.*<test-results[^>]* total="\([0-9]*\)" errors="\([0-9]*\)" failures="\([0-9]*\)".*/\1 \2 \3/p' tests/bin/TestResult.xml)
echo "$((total - errors - failures)) passed, $((errors + failures)) failed"
exit $status
