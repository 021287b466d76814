/*
 * Stand-in for the WaterLink Spin meter's driver library (WLSDLL.dll), which is the meter maker's
 * and not to be had here. It plays a meter from a scan file that the user names in WLSDLL_INPUT;
 * without that file the meter is not found. Only the functions that SpinMeter calls are here.
 *
 * Input file, one item a line, '#' starts a comment:
 *   firmware N / bootloader N   versions (both 1 when absent); bootloader > firmware needs an update
 *   blanks A B C D              the four default blanks (428, 525, 568, 635 nm)
 *   scan                        a scan: the next four lines hold 12 well counts each (428, 525, 568, 635 nm)
 *   scan failed N               a scan that fails: norrimex_fullSingle returns N
 * Each norrimex_fullSingle takes the next scan, the last one repeats. Stopping the motor ends a
 * run: the file is read again and the next run starts at its first scan. The firmware version is
 * read when the device is initialised; a bootload raises it to the bootloader's.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_SCANS 64

typedef void (*callback_t)(int code, int value);

static callback_t callback;
static int found, firmware = -1, bootloader, speed, scan_count, next_scan;
static int wells[MAX_SCANS][48], failed[MAX_SCANS], current[48];
static short blanks[4];
/* laid out as TDLLStatusData: Switches at 12, CurSpeed at 16, AvgTachValue at 18, 49 bytes in all */
static unsigned char status[64];

static void load(void)
{
	const char *path = getenv("WLSDLL_INPUT");
	FILE *f = path ? fopen(path, "r") : NULL;
	char line[512];
	int row = 4, fw = 1;

	found = f != NULL;
	bootloader = 1;
	scan_count = next_scan = 0;
	memset(blanks, 0, sizeof blanks);
	if (!f)
		return;
	while (fgets(line, sizeof line, f)) {
		char *p = strchr(line, '#');
		int a, b, c, d;
		if (p)
			*p = 0;
		if (sscanf(line, " firmware %d", &a) == 1)
			fw = a;
		else if (sscanf(line, " bootloader %d", &a) == 1)
			bootloader = a;
		else if (sscanf(line, " blanks %d %d %d %d", &a, &b, &c, &d) == 4) {
			blanks[0] = a; blanks[1] = b; blanks[2] = c; blanks[3] = d;
		} else if (strstr(line, "scan") && scan_count < MAX_SCANS) {
			failed[scan_count] = sscanf(line, " scan failed %d", &a) == 1 ? a : 0;
			memset(wells[scan_count], 0, sizeof wells[0]);
			row = failed[scan_count] ? 4 : 0;
			scan_count++;
		} else if (row < 4) {
			char *s = line, *end;
			int n = 0;
			while (n < 12) {
				long v = strtol(s, &end, 10);
				if (end == s)
					break;
				wells[scan_count - 1][row * 12 + n++] = (int)v;
				s = end;
			}
			if (n == 12)
				row++;
		}
	}
	fclose(f);
	if (firmware < 0)
		firmware = fw;
}

int norrimex_initDevice(void) { firmware = -1; load(); return 0; }
int norrimex_destroyDevice(void) { return 0; }
int norrimex_findNorrimex(void) { return found ? 0 : -2; }
int norrimex_rptFWVersion(void) { return firmware; }
int norrimex_rptBootloadVersion(void) { return bootloader; }
int norrimex_setCallBackFunc(callback_t cb) { callback = cb; return 0; }
int norrimex_setLEDs(int leds) { return 0; }
int norrimex_rptSpeed(void) { return speed; }
int norrimex_spin(int rpm) { speed = rpm; return 0; }
int norrimex_stop(void) { speed = 0; load(); return 0; }
int *norrimex_getWellData(void) { return current; }
short *norrimex_getDefaultBlanks(void) { return blanks; }

int norrimex_startBootload(void)
{
	for (int p = 0; p <= 100; p += 25)
		if (callback)
			callback(3, p);
	firmware = bootloader;
	if (callback)
		callback(4, 0);
	return 0;
}

int norrimex_fullSingle(void)
{
	int i;
	if (!scan_count)
		return 7;
	i = next_scan < scan_count ? next_scan++ : scan_count - 1;
	memcpy(current, wells[i], sizeof current);
	return failed[i];
}

void *norrimex_getMotorData(void)
{
	short s = (short)speed;
	memset(status, 0, sizeof status);
	status[1] = speed != 0;
	status[2] = speed == 0;
	memcpy(status + 16, &s, 2);
	memcpy(status + 18, &s, 2);
	return status;
}
