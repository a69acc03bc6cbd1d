/*
 * Stand-in for the box's native driver, WNASDLLATL.dll, built as libWNASDLLATL.so.
 * Only the functions TallaRia calls. The hardware is a plain text file named by the
 * environment variable WNAS_DRIVER_FILE (default: WNASDLLATL.txt in the current folder),
 * one "key value" pair a line, '#' starting a comment:
 *   <location> <status>  a tag_sensor_location number and its tag_sensor_status code or raw
 *                        reading (LED colours, brightness, FWP, fan rpm, degrees, millivolts)
 *   watchdog <seconds>   the last interval set, or "off" once disabled
 *   kicks <n>            how many times the watchdog was kicked
 *   button 1             a press of the backup button: the registered event callback is
 *                        called and the line goes back to "button 0"
 * A location missing from the file reads 0. The file is rewritten through a temporary file
 * and a rename, under a lock file, so readers never see half a file.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <fcntl.h>
#include <sys/file.h>

#define MAX_LINES 256
#define LINE_LEN 256

typedef struct {            /* tag_sensor_info as TallaRia.cs lays it out */
    uint32_t next;          /* offset 0 */
    uint32_t prev;          /* offset 4 */
    int32_t type;           /* offset 8 */
    int32_t location;       /* offset 12 */
    uint32_t status;        /* offset 16 */
} sensor_info;

static pthread_mutex_t file_lock = PTHREAD_MUTEX_INITIALIZER;
static void (*event_callback)(void);
static pthread_t event_thread;
static volatile int event_running;

static const char *driver_file(void)
{
    const char *path = getenv("WNAS_DRIVER_FILE");
    return path && *path ? path : "WNASDLLATL.txt";
}

static int read_lines(char lines[MAX_LINES][LINE_LEN])
{
    FILE *f = fopen(driver_file(), "r");
    int n = 0;
    if (!f)
        return 0;
    while (n < MAX_LINES && fgets(lines[n], LINE_LEN, f)) {
        lines[n][strcspn(lines[n], "\r\n")] = 0;
        n++;
    }
    fclose(f);
    return n;
}

/* Index of the line whose first word is key, or -1. */
static int find_key(char lines[MAX_LINES][LINE_LEN], int n, const char *key)
{
    char word[LINE_LEN];
    for (int i = 0; i < n; i++)
        if (sscanf(lines[i], "%255s", word) == 1 && strcmp(word, key) == 0)
            return i;
    return -1;
}

/* Copies the value of key into value; returns 0 when the key is missing. */
static int get_value(const char *key, char *value)
{
    static char lines[MAX_LINES][LINE_LEN];
    int found = 0;
    pthread_mutex_lock(&file_lock);
    int n = read_lines(lines);
    int i = find_key(lines, n, key);
    if (i >= 0 && sscanf(lines[i], "%*s %255s", value) == 1)
        found = 1;
    pthread_mutex_unlock(&file_lock);
    return found;
}

static void set_value(const char *key, const char *value)
{
    static char lines[MAX_LINES][LINE_LEN];
    char lock_path[4096], tmp_path[4096];
    pthread_mutex_lock(&file_lock);
    snprintf(lock_path, sizeof lock_path, "%s.lock", driver_file());
    snprintf(tmp_path, sizeof tmp_path, "%s.%d.tmp", driver_file(), (int)getpid());
    int lock_fd = open(lock_path, O_CREAT | O_RDWR, 0644);
    if (lock_fd >= 0)
        flock(lock_fd, LOCK_EX);
    int n = read_lines(lines);
    int i = find_key(lines, n, key);
    if (i < 0 && n < MAX_LINES)
        i = n++;
    if (i >= 0)
        snprintf(lines[i], LINE_LEN, "%s %s", key, value);
    FILE *f = fopen(tmp_path, "w");
    if (f) {
        for (int j = 0; j < n; j++)
            fprintf(f, "%s\n", lines[j]);
        fclose(f);
        rename(tmp_path, driver_file());
    }
    if (lock_fd >= 0)
        close(lock_fd);
    pthread_mutex_unlock(&file_lock);
}

void *wha_open(int platform)
{
    return malloc(1);
}

int wha_close(void *handle)
{
    free(handle);
    return 0;
}

int wha_SensorObjectCreate(void *handle, int type, int location, sensor_info **info)
{
    *info = calloc(1, sizeof(sensor_info));
    (*info)->type = type;
    (*info)->location = location;
    return 0;
}

int wha_SensorObjectDestroy(void *handle, sensor_info **info)
{
    free(*info);
    *info = NULL;
    return 0;
}

int wha_GetSensorInformation(void *handle, sensor_info *info)
{
    char key[16], value[LINE_LEN];
    snprintf(key, sizeof key, "%d", info->location);
    info->status = get_value(key, value) ? (uint32_t)strtoll(value, NULL, 10) : 0;
    return 0;
}

int wha_SetSensorStatus(void *handle, sensor_info *info)
{
    char key[16], value[16];
    snprintf(key, sizeof key, "%d", info->location);
    snprintf(value, sizeof value, "%u", info->status);
    set_value(key, value);
    return 0;
}

int wha_SetWatchdog(void *handle, int timer)
{
    char value[16];
    snprintf(value, sizeof value, "%d", timer);
    set_value("watchdog", value);
    return 0;
}

int wha_KickWatchdog(void *handle)
{
    char value[LINE_LEN];
    long kicks = get_value("kicks", value) ? strtol(value, NULL, 10) : 0;
    snprintf(value, sizeof value, "%ld", kicks + 1);
    set_value("kicks", value);
    return 0;
}

int wha_DisableWatchdog(void *handle)
{
    set_value("watchdog", "off");
    return 0;
}

void wha_SetCallback(void (*callback)(void))
{
    event_callback = callback;
}

/* Watches the file for a button press while events are registered. */
static void *event_watch(void *arg)
{
    char value[LINE_LEN];
    while (event_running) {
        if (get_value("button", value) && strcmp(value, "1") == 0) {
            set_value("button", "0");
            if (event_callback)
                event_callback();
        }
        usleep(200000);
    }
    return NULL;
}

int wha_RegisterEvent(void *handle)
{
    if (!event_running) {
        event_running = 1;
        pthread_create(&event_thread, NULL, event_watch, NULL);
    }
    return 0;
}

int wha_UnRegisterEvent(void *handle)
{
    if (event_running) {
        event_running = 0;
        pthread_join(event_thread, NULL);
    }
    return 0;
}
