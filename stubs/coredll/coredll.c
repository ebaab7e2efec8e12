/*
 * Stand-in for coredll, the OS library of a Windows Mobile phone. It is a device's library and
 * cannot be had here, so this file gives the functions the three parts import, plus SendMessage
 * for whoever plays the phone's touch driver. The build compiles it beside every program, example
 * and test assembly as libcoredll.so and libCoreDll.so.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef intptr_t (*WNDPROC)(intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam);

#define GWL_WNDPROC (-4)
#define SETPOWERMANAGEMENT 0x1803
#define GETPOWERMANAGEMENT 0x1804
#define MAX_ENTRIES 256

/* Registered window messages: the id of names[i] is 0xC000 + i. */
static char names[MAX_ENTRIES][128];
static int nameCount = 0;

/* Window procedure kept for each window handle. */
static intptr_t windows[MAX_ENTRIES];
static intptr_t procs[MAX_ENTRIES];
static int windowCount = 0;

/* Display power state, as in VideoPowerManagement: Length, DPMSVersion, PowerState. */
typedef struct { int32_t Length; int32_t DPMSVersion; int32_t PowerState; } VideoPowerManagement;
static int32_t powerState = 1; /* VideoPowerOn */

int RegisterWindowMessage(const char *lpString)
{
    int i;
    for (i = 0; i < nameCount; i++)
        if (strcmp(names[i], lpString) == 0)
            return 0xC000 + i;
    if (nameCount == MAX_ENTRIES || strlen(lpString) >= sizeof(names[0]))
        return 0;
    strcpy(names[nameCount], lpString);
    return 0xC000 + nameCount++;
}

static int FindWindow(intptr_t hWnd)
{
    int i;
    for (i = 0; i < windowCount; i++)
        if (windows[i] == hWnd)
            return i;
    return -1;
}

intptr_t GetWindowLong(intptr_t hWnd, int nIndex)
{
    int i = FindWindow(hWnd);
    return (nIndex == GWL_WNDPROC && i >= 0) ? procs[i] : 0;
}

int32_t SetWindowLong(intptr_t hWnd, int nIndex, intptr_t newLong)
{
    int i = FindWindow(hWnd);
    intptr_t old;
    if (nIndex != GWL_WNDPROC)
        return 0;
    if (i < 0)
    {
        if (windowCount == MAX_ENTRIES)
            return 0;
        i = windowCount++;
        windows[i] = hWnd;
        procs[i] = 0;
    }
    old = procs[i];
    procs[i] = newLong;
    return (int32_t)old;
}

intptr_t CallWindowProc(intptr_t lpPrevWndFunc, intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
    return lpPrevWndFunc ? ((WNDPROC)lpPrevWndFunc)(hWnd, msg, wParam, lParam) : 0;
}

intptr_t SendMessage(intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
    return CallWindowProc(GetWindowLong(hWnd, GWL_WNDPROC), hWnd, msg, wParam, lParam);
}

intptr_t GetDC(intptr_t hWnd)
{
    return 1;
}

/* The one device context above is never really taken, so there is nothing to give back. */
int ReleaseDC(intptr_t hWnd, intptr_t hdc)
{
    return 1;
}

int ExtEscape(intptr_t hdc, int nEscape, int cbInput, const VideoPowerManagement *in, int cbOutput, VideoPowerManagement *out)
{
    if (nEscape == SETPOWERMANAGEMENT && in != NULL && cbInput >= (int)sizeof(VideoPowerManagement))
        powerState = in->PowerState;
    else if (nEscape == GETPOWERMANAGEMENT && out != NULL && cbOutput >= (int)sizeof(VideoPowerManagement))
        out->PowerState = powerState;
    else
        return 0;
    return 1;
}

uint32_t GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

/* Milliseconds the processors have spent idle, from /proc/stat, averaged over the processors. */
uint32_t GetIdleTime(void)
{
    unsigned long long user, nice, system, idle = 0;
    long processors = sysconf(_SC_NPROCESSORS_ONLN);
    FILE *stat = fopen("/proc/stat", "r");
    if (stat != NULL)
    {
        if (fscanf(stat, "cpu %llu %llu %llu %llu", &user, &nice, &system, &idle) != 4)
            idle = 0;
        fclose(stat);
    }
    if (processors < 1)
        processors = 1;
    return (uint32_t)(idle * 1000 / sysconf(_SC_CLK_TCK) / processors);
}

/* Nothing here sleeps or suspends, so there is no idle timer to reset. */
void SystemIdleTimerReset(void)
{
}
