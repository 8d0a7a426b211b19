#!/usr/bin/env bash
# Starts a program the way a user runs it: builds, lays out run/ (see README), starts the stand-ins
# and, without a DISPLAY, an Xvfb of its own.   Usage: bash scripts/start.sh reports|host
set -u
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN="$ROOT/run"
cd "$ROOT" || exit 1
case "${1:-}" in
  reports) dir=Reports; exe=Reports.exe ;;
  host) dir=Host; exe=Host.exe ;;
  *) echo "usage: $0 reports|host" >&2; exit 2 ;;
esac

dotnet build AWS.slnx -nologo -v q >/dev/null || { echo "build failed: dotnet build AWS.slnx"; exit 1; }
# Copies a build output into run/; settings (*.xml, *.config) that run/ already holds are kept.
lay_out() { # from to
  (cd "$1" && find . -type f) | while read -r f; do
    mkdir -p "$2/$(dirname "$f")"
    case "$f" in *.xml|*.config) cp -n "$1/$f" "$2/$f" ;; *) cp "$1/$f" "$2/$f" ;; esac
  done
}
mkdir -p "$RUN/Reports" "$RUN/MenuAuth" "$RUN/Host"
lay_out Reports/bin/Debug/net48 "$RUN/Reports"
cp MenuAuthority/bin/Debug/net48/MenuAuthority.exe "$RUN/MenuAuth/"
lay_out Host/bin/Debug/net48 "$RUN/Host"
lay_out ControllerSetting/Device "$RUN"

bash scripts/stand-ins.sh start || exit 1
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  # -displayfd writes the display's number to xvfb.ready once it serves clients; its messages go to xvfb.log.
  rm -f "$RUN/xvfb.ready"  # an old one would pass the wait before the new Xvfb opens it
  Xvfb :1 -screen 0 1280x1024x24 -displayfd 3 3>"$RUN/xvfb.ready" >"$RUN/xvfb.log" 2>&1 &
  xvfb=$!
  export DISPLAY=:1
  deadline=$((SECONDS + 120))
  while [ ! -s "$RUN/xvfb.ready" ] && kill -0 $xvfb 2>/dev/null && [ $SECONDS -lt $deadline ]; do sleep 0.1; done
  [ -s "$RUN/xvfb.ready" ] || { echo "display :1 did not come up; Xvfb printed:"; cat "$RUN/xvfb.log"; kill $xvfb 2>/dev/null; exit 1; }
fi
cd "$RUN/$dir" && mono "$exe"
rc=$?
[ -n "${xvfb:-}" ] && kill "$xvfb"
exit $rc
