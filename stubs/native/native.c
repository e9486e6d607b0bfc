/*
 * Stand-in for the device's native layer (the "__Internal" entry points): not the device, only what
 * CacheStorageController.External, OperatingEnvironmentController.External and DateTimeUtility call.
 * Each cache storage slot (0..49) is a folder under $CACHE_STORAGE_ROOT (default: a folder under the
 * system temp folder). Results are the numbers of CacheStorageController.Result.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

enum {
    Failed = -1, Success = 1, FailedAlreadyExists = 4, FailedAlreadyMounted = 5, FailedCreate = 7,
    FailedOpen = 8, FailedRead = 9, FailedWriteFlush = 10, FailedNotExists = 11, NotMounted = 13
};

#define SLOT_COUNT 50

typedef struct { int indexies[SLOT_COUNT]; int count; } StorageListInformation;
typedef struct { int16_t year; int8_t month, day, hour, minute, second; } CalendarTime;

static char mount_name_[256];
static int mounted_[SLOT_COUNT];
static int wireless_mode_, recording_, screenshot_;

static void root_path(char *out, size_t size)
{
    const char *root = getenv("CACHE_STORAGE_ROOT");
    const char *tmp = getenv("TMPDIR");
    if (root && *root)
        snprintf(out, size, "%s", root);
    else
        snprintf(out, size, "%s/cache_storage", tmp && *tmp ? tmp : "/tmp");
}

static int slot_path(int index, char *out, size_t size)
{
    char root[4096];
    if (index < 0 || index >= SLOT_COUNT)
        return 0;
    root_path(root, sizeof root);
    snprintf(out, size, "%s/%d", root, index);
    return 1;
}

static int slot_exists(int index)
{
    char path[4200];
    struct stat st;
    return slot_path(index, path, sizeof path) && stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

/* "<mount name>:/<file>" of a mounted slot to the file's path in its folder. */
static int file_path(int index, const char *path, char *out, size_t size, int *result)
{
    char slot[4200];
    size_t length = strlen(mount_name_);
    *result = Failed;
    if (!slot_path(index, slot, sizeof slot))
        return 0;
    if (!mounted_[index]) {
        *result = NotMounted;
        return 0;
    }
    if (length == 0 || strncmp(path, mount_name_, length) != 0 || strncmp(path + length, ":/", 2) != 0)
        return 0;
    path += length + 2;
    if (*path == '\0' || strchr(path, '/') != NULL)
        return 0;
    snprintf(out, size, "%s/%s", slot, path);
    return 1;
}

int CacheStorage_InitializeGlobal(const char *mountName)
{
    snprintf(mount_name_, sizeof mount_name_, "%s", mountName);
    memset(mounted_, 0, sizeof mounted_);
    return Success;
}

int CacheStorage_FinalizeGlobal(void)
{
    mount_name_[0] = '\0';
    memset(mounted_, 0, sizeof mounted_);
    return Success;
}

int CacheStorage_IsMounted(int index) { return index >= 0 && index < SLOT_COUNT && mounted_[index]; }

int CacheStorage_Mount(int index)
{
    if (!slot_exists(index))
        return FailedNotExists;
    if (mounted_[index])
        return FailedAlreadyMounted;
    mounted_[index] = 1;
    return Success;
}

int CacheStorage_Unmount(int index)
{
    if (!CacheStorage_IsMounted(index))
        return NotMounted;
    mounted_[index] = 0;
    return Success;
}

int CacheStorage_UnmountAll(void)
{
    memset(mounted_, 0, sizeof mounted_);
    return Success;
}

int CacheStorage_Create(int index)
{
    char path[4200];
    char *p;
    if (!slot_path(index, path, sizeof path))
        return Failed;
    if (slot_exists(index))
        return FailedAlreadyExists;
    for (p = path + 1; *p; p++) {
        if (*p == '/') {
            *p = '\0';
            mkdir(path, 0755);
            *p = '/';
        }
    }
    return mkdir(path, 0755) == 0 ? Success : FailedCreate;
}

int CacheStorage_TryGetStorageList(StorageListInformation *info)
{
    int index;
    info->count = 0;
    for (index = 0; index < SLOT_COUNT; index++) {
        if (slot_exists(index))
            info->indexies[info->count++] = index;
    }
    return 1;
}

int CacheStorage_Exists(int index) { return slot_exists(index) ? Success : FailedNotExists; }

int CacheStorage_Delete(int index)
{
    char path[4200], file[8500];
    DIR *dir;
    struct dirent *entry;
    if (!slot_exists(index))
        return FailedNotExists;
    slot_path(index, path, sizeof path);
    if ((dir = opendir(path)) == NULL)
        return FailedOpen;
    while ((entry = readdir(dir)) != NULL) {
        if (strcmp(entry->d_name, ".") != 0 && strcmp(entry->d_name, "..") != 0) {
            snprintf(file, sizeof file, "%s/%s", path, entry->d_name);
            remove(file);
        }
    }
    closedir(dir);
    mounted_[index] = 0;
    return rmdir(path) == 0 ? Success : Failed;
}

int CacheStorage_DeleteAll(int *pDeleteCount)
{
    int index;
    *pDeleteCount = 0;
    for (index = 0; index < SLOT_COUNT; index++) {
        if (CacheStorage_Delete(index) == Success)
            ++*pDeleteCount;
    }
    return Success;
}

int CacheStorage_ExistsFile(int index, const char *path, int64_t *pFileSize)
{
    char file[8500];
    struct stat st;
    int result;
    if (!file_path(index, path, file, sizeof file, &result))
        return result;
    if (stat(file, &st) != 0)
        return FailedNotExists;
    *pFileSize = st.st_size;
    return Success;
}

int CacheStorage_WriteFile(int index, const char *path, const void *pData, int size)
{
    char file[8500];
    FILE *fp;
    int result;
    if (!file_path(index, path, file, sizeof file, &result))
        return result;
    if ((fp = fopen(file, "wb")) == NULL)
        return FailedOpen;
    result = size > 0 && fwrite(pData, 1, (size_t)size, fp) != (size_t)size ? FailedWriteFlush : Success;
    return fclose(fp) == 0 ? result : FailedWriteFlush;
}

/* *pFileSize is the buffer's size going in and the number of bytes read coming out. */
int CacheStorage_ReadFile(int index, const char *path, void *pData, int64_t *pFileSize)
{
    char file[8500];
    FILE *fp;
    int result;
    size_t count;
    if (!file_path(index, path, file, sizeof file, &result))
        return result;
    if ((fp = fopen(file, "rb")) == NULL)
        return FailedNotExists;
    count = *pFileSize > 0 ? fread(pData, 1, (size_t)*pFileSize, fp) : 0;
    result = ferror(fp) ? FailedRead : Success;
    fclose(fp);
    *pFileSize = (int64_t)count;
    return result;
}

int CacheStorage_DeleteFile(int index, const char *path)
{
    char file[8500];
    int result;
    if (!file_path(index, path, file, sizeof file, &result))
        return result;
    return remove(file) == 0 ? Success : FailedNotExists;
}

void OperatingEnvironment_SetWirelessPriorityMode(int mode) { wireless_mode_ = mode; }
void OperatingEnvironment_EnableRecording(void) { recording_ = 1; }
void OperatingEnvironment_DisableRecording(void) { recording_ = 0; }
void OperatingEnvironment_EnableScreenShot(void) { screenshot_ = 1; }
void OperatingEnvironment_DisableScreenShot(void) { screenshot_ = 0; }

int OperatingEnvironment_GetCalendarTime(CalendarTime *pOut)
{
    time_t now = time(NULL);
    struct tm local;
    localtime_r(&now, &local);
    pOut->year = (int16_t)(local.tm_year + 1900);
    pOut->month = (int8_t)(local.tm_mon + 1);
    pOut->day = (int8_t)local.tm_mday;
    pOut->hour = (int8_t)local.tm_hour;
    pOut->minute = (int8_t)local.tm_min;
    pOut->second = (int8_t)local.tm_sec;
    return 1;
}

/* Seconds since 1970-01-01 00:00 UTC (DateTimeUtility.UnixEpoch). */
int64_t GetCurrentTime(void) { return (int64_t)time(NULL); }
