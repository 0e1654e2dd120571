#!/bin/sh
# Stand-in for a real printer: starts the local CUPS scheduler with a cups-pdf queue named PDF
# as the default printer, so GamePrinter finds an installed printer. Printed pages land as PDF
# files in $HOME/PDF/. Safe to run again: a running scheduler and an existing queue are kept.
# Needs the Debian packages cups and printer-driver-cups-pdf, and root (as cupsd and lpadmin do).
set -e

if ! lpstat -r 2>/dev/null | grep -q "scheduler is running"; then
    /usr/sbin/cupsd
    for i in $(seq 50); do
        lpstat -r 2>/dev/null | grep -q "scheduler is running" && break
        sleep 0.2
    done
fi

if ! lpstat -p PDF >/dev/null 2>&1; then
    lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
fi
lpadmin -d PDF
lpstat -d
