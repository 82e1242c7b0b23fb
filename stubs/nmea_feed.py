#!/usr/bin/env python3
# Stand-in for a serial GPS receiver: writes a track file (the format of WINCE_GPS_TRACK: latitude,
# longitude, altitude m, speed knots, HDOP per line) as NMEA GGA and RMC sentences, one fix a second,
# to the given device (e.g. the socat pty whose other end is COM7). An empty line is a no-fix.
import sys, time, datetime

def sentence(body):
    checksum = 0
    for c in body:
        checksum ^= ord(c)
    return "$%s*%02X\r\n" % (body, checksum)

def coordinate(value, positive, negative, width):
    hemisphere = positive if value >= 0 else negative
    value = abs(value)
    degrees = int(value)
    return "%0*d%07.4f" % (width, degrees, (value - degrees) * 60), hemisphere

track, device = sys.argv[1], sys.argv[2]
with open(device, "w") as out:
    for line in open(track):
        if line.startswith("#"):
            continue
        f = (line.strip().split(",") + [""] * 5)[:5]
        now = datetime.datetime.utcnow()
        hhmmss, ddmmyy = now.strftime("%H%M%S.00"), now.strftime("%d%m%y")
        if f[0] and f[1]:
            lat, ns = coordinate(float(f[0]), "N", "S", 2)
            lng, ew = coordinate(float(f[1]), "E", "W", 3)
            out.write(sentence("GPGGA,%s,%s,%s,%s,%s,1,08,%s,%s,M,0.0,M,," % (hhmmss, lat, ns, lng, ew, f[4], f[2])))
            out.write(sentence("GPRMC,%s,A,%s,%s,%s,%s,%s,,%s,,,A" % (hhmmss, lat, ns, lng, ew, f[3], ddmmyy)))
        else:
            out.write(sentence("GPGGA,%s,,,,,0,00,,,M,,M,," % hhmmss))
            out.write(sentence("GPRMC,%s,V,,,,,,,%s,,,N" % (hhmmss, ddmmyy)))
        out.flush()
        time.sleep(1)
