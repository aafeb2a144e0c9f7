#!/bin/sh
# Stand-in for a SharePoint 2007 (12) install: registers folder $1 as the 12 hive in Mono's registry at $MONO_REGISTRY_PATH.
set -e
mkdir -p "$1/template/features"
key="$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/shared tools/web server extensions/12.0"
mkdir -p "$key"
echo "<values><value name=\"Location\" type=\"string\">$(cd "$1" && pwd)</value></values>" > "$key/values.xml"
