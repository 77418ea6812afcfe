#!/usr/bin/env bash
# Prepares this Debian host for DordaRia (run as root; safe to run again):
# libgdiplus for System.Drawing, CUPS with cups-pdf as the receipt printer,
# socat for a serial pseudo-terminal and poppler-utils to read the PDFs.
set -e
packages="libgdiplus fonts-urw-base35 cups printer-driver-cups-pdf socat poppler-utils"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

# lpstat -r exits 0 even when cupsd is down: wait until it says the scheduler runs.
for i in $(seq 1 30); do
    LC_ALL=C lpstat -r 2>/dev/null | grep -qx "scheduler is running" && break
    pgrep -x cupsd >/dev/null || cupsd
    sleep 1
done

# Receipt-PDF: a graphic receipt printer; Generic-Text-PDF: a "Generic / Text Only" one (line path).
for queue in Receipt-PDF Generic-Text-PDF; do
    lpstat -p "$queue" >/dev/null 2>&1 ||
        lpadmin -p "$queue" -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
done
