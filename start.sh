#!/usr/bin/env bash
# Starts the ERP stand-in (stubs/ErpStandIn) on 127.0.0.1:8090, then the program under Xvfb.
# Build first: dotnet build WMDM.slnx
set -e
cd "$(dirname "$0")"
bash ./hostaddress.sh
mono bin/ErpStandIn.exe 8090 stubs/ErpStandIn/erp-data.xml bin/erp-standin.log &
standin=$!
trap 'kill $standin' EXIT
cd bin
# A window manager activates the main form, whose first activation loads the configuration.
MONO_IOMAP=all xvfb-run -a -s "-screen 0 480x640x24" sh -c 'matchbox-window-manager -use_titlebar no & exec mono SOLRIFENWMDMUI.exe "$@"' sh "$@"
