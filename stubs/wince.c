/*
 * Stand-in for the Windows CE / Windows Mobile device APIs (coredll.dll, aygshell.dll, phone.dll,
 * gpsapi.dll) that the program calls through P/Invoke. It is not part of the program: App.config
 * maps those dlls to this library so the program runs here under Mono. Plain device behaviour:
 * calls succeed and do nothing, the battery level is read from WINCE_BATTERY_PERCENT (default
 * 100), the OEM string is a fixed name, and the GPS receiver replays a text track file named by
 * WINCE_GPS_TRACK (one fix per line: latitude, longitude, altitude m, speed knots, HDOP; an empty
 * field is a field the fix does not hold; no file or end of file means no fix).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint32_t DWORD;
typedef uint16_t WCHAR;

/* ---- coredll: power, idle timers, keys, window, LED, sound, services ---- */
void SystemIdleTimerReset(void) {}
void PowerPolicyNotify(DWORD mode, DWORD flags) { (void)mode; (void)flags; }
int ShowWindow(void *hwnd, int cmd) { (void)hwnd; (void)cmd; return 1; }
int AllKeys(int all) { (void)all; return 1; }
int NLedSetDevice(int id, void *info) { (void)id; (void)info; return 1; }
int PlaySound(const void *sound, void *hmod, DWORD flags) { (void)sound; (void)hmod; (void)flags; return 1; }
DWORD SetDevicePower(const WCHAR *device, DWORD flags, int state) { (void)device; (void)flags; (void)state; return 0; }
void *ActivateService(const WCHAR *key, DWORD info) { (void)key; (void)info; return (void *)1; }

int SystemParametersInfo(DWORD action, DWORD size, void *buffer, DWORD ini)
{
    (void)ini;
    if (action == 0x102 /* SPI_GETOEMINFO */ && buffer) {
        const char *oem = "Stand-in device";
        WCHAR *out = (WCHAR *)buffer;
        size_t i, max = size / 2;
        if (max == 0) return 0;
        for (i = 0; oem[i] && i + 1 < max; i++) out[i] = (WCHAR)oem[i];
        out[i] = 0;
        return 1;
    }
    return 0;
}

typedef struct {
    uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
    DWORD BatteryLifeTime, BatteryFullLifeTime;
    uint8_t Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
    DWORD BackupBatteryLifeTime, BackupBatteryFullLifeTime;
} SYSTEM_POWER_STATUS_EX;

int GetSystemPowerStatusEx(SYSTEM_POWER_STATUS_EX *status, int update)
{
    (void)update;
    const char *env = getenv("WINCE_BATTERY_PERCENT");
    int pct = env ? atoi(env) : 100;
    if (pct < 0) pct = 0;
    if (pct > 100) pct = 100;
    memset(status, 0, sizeof(*status));
    status->ACLineStatus = 0;
    status->BatteryFlag = pct < 33 ? 2 : 1;
    status->BatteryLifePercent = (uint8_t)pct;
    status->BatteryLifeTime = status->BatteryFullLifeTime = 0xFFFFFFFF;
    status->BackupBatteryLifePercent = 100;
    return 1;
}

/* ---- aygshell, phone ---- */
DWORD SHFullScreen(void *hwnd, DWORD state) { (void)hwnd; (void)state; return 1; }
void *PhoneMakeCall(void *info) { (void)info; return 0; }

/* ---- gpsapi: GPS_POSITION as laid out by the platform's gpsapi.h ---- */
#define GPS_MAX_SATELLITES 12
typedef struct {
    DWORD dwVersion, dwSize, dwValidFields, dwFlags;
    uint16_t stUTCTime[8];
    double dblLatitude, dblLongitude;
    float flSpeed, flHeading;
    double dblMagneticVariation;
    float flAltitudeWRTSeaLevel, flAltitudeWRTEllipsoid;
    int FixQuality, FixType, SelectionType;
    float flPositionDilutionOfPrecision, flHorizontalDilutionOfPrecision, flVerticalDilutionOfPrecision;
    DWORD dwSatelliteCount;
    DWORD rgdwSatellitesUsedPRNs[GPS_MAX_SATELLITES];
    DWORD dwSatellitesInView;
    DWORD rgdwSatellitesInViewPRNs[GPS_MAX_SATELLITES];
    DWORD rgdwSatellitesInViewElevation[GPS_MAX_SATELLITES];
    DWORD rgdwSatellitesInViewAzimuth[GPS_MAX_SATELLITES];
    DWORD rgdwSatellitesInViewSignalToNoiseRatio[GPS_MAX_SATELLITES];
} GPS_POSITION;

#define GPS_VALID_UTC_TIME 0x1
#define GPS_VALID_LATITUDE 0x2
#define GPS_VALID_LONGITUDE 0x4
#define GPS_VALID_SPEED 0x8
#define GPS_VALID_ALTITUDE_WRT_SEA_LEVEL 0x40
#define GPS_VALID_ALTITUDE_WRT_ELLIPSOID 0x80
#define GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION 0x200

/* The track file stays open across close and reopen, as a receiver keeps moving; naming another
 * file in WINCE_GPS_TRACK starts that one. */
static FILE *track;
static char track_path[1024];
static int opened;

void *GPSOpenDevice(void *newLocationData, void *deviceStateChange, const WCHAR *name, DWORD flags)
{
    (void)newLocationData; (void)deviceStateChange; (void)name; (void)flags;
    const char *path = getenv("WINCE_GPS_TRACK");
    if (!path) path = "";
    if (strcmp(path, track_path) != 0) {
        if (track) fclose(track);
        track = *path ? fopen(path, "r") : NULL;
        snprintf(track_path, sizeof track_path, "%s", path);
    }
    opened = 1;
    return (void *)1;
}

DWORD GPSCloseDevice(void *device) { (void)device; opened = 0; return 0; }

/* Reads one comma-separated field; returns 1 and stores it when the field holds a number. */
static int next_field(char **cursor, double *value)
{
    char *start = *cursor, *end;
    if (!start) return 0;
    char *comma = strchr(start, ',');
    if (comma) { *comma = 0; *cursor = comma + 1; } else *cursor = NULL;
    *value = strtod(start, &end);
    if (end == start) return 0;
    while (*end == ' ' || *end == '\t' || *end == '\r' || *end == '\n') end++;
    return *end == 0;
}

DWORD GPSGetPosition(void *device, GPS_POSITION *pos, DWORD maxAge, DWORD flags)
{
    (void)device; (void)maxAge; (void)flags;
    if (!opened) return 6; /* ERROR_INVALID_HANDLE */
    DWORD version = pos->dwVersion, size = pos->dwSize;
    memset(pos, 0, sizeof(*pos) < size ? sizeof(*pos) : size);
    pos->dwVersion = version;
    pos->dwSize = size;

    char line[256];
    if (!track || !fgets(line, sizeof line, track)) return 0; /* no fix */

    time_t now = time(NULL);
    struct tm *t = gmtime(&now);
    pos->stUTCTime[0] = (uint16_t)(t->tm_year + 1900);
    pos->stUTCTime[1] = (uint16_t)(t->tm_mon + 1);
    pos->stUTCTime[2] = (uint16_t)t->tm_wday;
    pos->stUTCTime[3] = (uint16_t)t->tm_mday;
    pos->stUTCTime[4] = (uint16_t)t->tm_hour;
    pos->stUTCTime[5] = (uint16_t)t->tm_min;
    pos->stUTCTime[6] = (uint16_t)t->tm_sec;
    pos->dwValidFields |= GPS_VALID_UTC_TIME;

    char *cursor = line;
    double v;
    if (next_field(&cursor, &v)) { pos->dblLatitude = v; pos->dwValidFields |= GPS_VALID_LATITUDE; }
    if (next_field(&cursor, &v)) { pos->dblLongitude = v; pos->dwValidFields |= GPS_VALID_LONGITUDE; }
    if (next_field(&cursor, &v)) {
        pos->flAltitudeWRTSeaLevel = pos->flAltitudeWRTEllipsoid = (float)v;
        pos->dwValidFields |= GPS_VALID_ALTITUDE_WRT_SEA_LEVEL | GPS_VALID_ALTITUDE_WRT_ELLIPSOID;
    }
    if (next_field(&cursor, &v)) { pos->flSpeed = (float)v; pos->dwValidFields |= GPS_VALID_SPEED; }
    if (next_field(&cursor, &v)) {
        pos->flHorizontalDilutionOfPrecision = (float)v;
        pos->dwValidFields |= GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION;
    }
    if (pos->dwValidFields & GPS_VALID_LATITUDE) pos->FixType = 2; /* 2D at least */
    return 0;
}
