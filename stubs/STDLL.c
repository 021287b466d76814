/*
 * Stand-in for the SpinTouch meter's driver library (STDLL.dll), which is the meter maker's and
 * not to be had here. It plays a meter from a results file that the user names in STDLL_INPUT;
 * without that file the meter is not found. Only the functions that SpinTouchDevice calls are here.
 *
 * Input file, one item a line, '#' starts a comment:
 *   firmware N / bootloader N   versions (both 1 when absent); bootloader > firmware needs an update
 *   CODE DECIMALS VALUE         one result: the meter's result code, its decimals and its value
 *   error N                     the test ends with error code N instead of results
 * A test reports progress (callback code 2) from its own thread, then test done (code 0) with 0
 * and the results in the 112-byte test data buffer, or with the error code. The firmware version
 * is read at the first search after the device is initialised; a bootload raises it to the
 * bootloader's.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef void (*callback_t)(int code, int value);

static callback_t callback;
static int firmware = -1, bootloader;
static unsigned char test_data[112];

/* reads the file; returns 0 with the versions and the test's outcome, -2 when there is none */
static int load(int *error)
{
	const char *path = getenv("STDLL_INPUT");
	FILE *f = path ? fopen(path, "r") : NULL;
	char line[256];
	int count = 0, fw = 1, bl = 1;

	if (!f)
		return -2;
	*error = 0;
	memset(test_data, 0, sizeof test_data);
	while (fgets(line, sizeof line, f)) {
		char *p = strchr(line, '#');
		int code, decimals;
		float value;
		if (p)
			*p = 0;
		if (sscanf(line, " firmware %d", &code) == 1)
			fw = code;
		else if (sscanf(line, " bootloader %d", &code) == 1)
			bl = code;
		else if (sscanf(line, " error %d", &code) == 1)
			*error = code;
		else if (sscanf(line, " %d %d %f", &code, &decimals, &value) == 3 && count < 13) {
			test_data[4 + 6 * count] = (unsigned char)code;
			test_data[5 + 6 * count] = (unsigned char)decimals;
			memcpy(test_data + 6 + 6 * count, &value, 4);
			count++;
		}
	}
	fclose(f);
	test_data[84] = (unsigned char)count;
	if (firmware < 0)
		firmware = fw;
	bootloader = bl;
	return 0;
}

static void *run_test(void *arg)
{
	int error;
	for (int p = 0; p < 100; p += 20) {
		if (callback)
			callback(2, p);
		usleep(300000);
	}
	if (load(&error) != 0)
		error = 5;
	if (callback)
		callback(0, error);
	return NULL;
}

int st_initDevice(void) { firmware = -1; return 0; }
int st_destroyDevice(void) { return 0; }
int st_findNorrimex(void) { int e; return load(&e); }
int st_rptFWVersion(void) { return firmware; }
int st_rptBootloadVersion(void) { return bootloader; }
int st_setCallBackFunc(callback_t cb) { callback = cb; return 0; }
int st_setSpashScreen(void) { return 0; }
int st_reboot(void) { return 0; }
int st_updateZeroEEPROM(void) { return 0; }
void *st_getTestData(void) { return test_data; }

int st_startTestSequence(int disc, int sample)
{
	pthread_t thread;
	if (pthread_create(&thread, NULL, run_test, NULL) != 0)
		return -11;
	pthread_detach(thread);
	return 0;
}

int st_startBootload(void)
{
	for (int p = 0; p <= 100; p += 25)
		if (callback)
			callback(3, p);
	firmware = bootloader;
	if (callback)
		callback(4, 0);
	return 0;
}
