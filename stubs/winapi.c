/* Stand-in for the Windows calls that src/ExitWindows.cs imports from advapi32, user32 and
   kernel32, so ElneBex runs under Mono off Windows. It answers as Windows would, but nothing is
   shut down: ExitWindowsEx only reports and keeps the flags it was asked for. The last error is
   errno, which Mono saves for Marshal.GetLastWin32Error under SetLastError = true. */
#include <stdio.h>
#include <stdlib.h>
#include <strings.h>
#include <errno.h>

#define SHUTDOWN_LUID 19
#define TOKEN_HANDLE 4
static int exit_flags = -1;

#pragma pack(push, 1)
struct TokPriv1Luid { int Count; long long Luid; int Attr; };
#pragma pack(pop)

static int fail(int error) { errno = error; return 0; }

int GetCurrentProcess(void) { return -1; }

int GetLastError(void) { return errno; }

int OpenProcessToken(int process, int access, int *token)
{
    if (process != -1) return fail(6); /* ERROR_INVALID_HANDLE */
    *token = TOKEN_HANDLE;
    return 1;
}

int LookupPrivilegeValue(const char *host, const char *name, long long *luid)
{
    if (strcasecmp(name, "SeShutdownPrivilege") != 0) return fail(1313); /* ERROR_NO_SUCH_PRIVILEGE */
    *luid = SHUTDOWN_LUID;
    return 1;
}

int AdjustTokenPrivileges(int token, int disableAll, struct TokPriv1Luid *state, int len, int prev, int retLen)
{
    int held = state->Luid == SHUTDOWN_LUID && !getenv("ELNEBEX_NO_SHUTDOWN_PRIVILEGE");
    errno = held ? 0 : 1300; /* ERROR_NOT_ALL_ASSIGNED */
    return 1;
}

int CloseHandle(int handle) { return handle == TOKEN_HANDLE ? 1 : fail(6); }

int ExitWindowsEx(int flags, int reserved)
{
    if (flags & ~0x1F) return fail(87); /* ERROR_INVALID_PARAMETER */
    fprintf(stderr, "ExitWindowsEx stand-in: flags %d requested, nothing shut down\n", flags);
    exit_flags = flags;
    return 1;
}

/* Extra export for tests: the flags of the last exit accepted, or -1 if none; then clears them. */
int TakeExitFlags(void)
{
    int flags = exit_flags;
    exit_flags = -1;
    return flags;
}
