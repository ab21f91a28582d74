/*
 * Stand-in for the Win32 exports that the client calls (user32, kernel32, ntdll), which this
 * machine lacks. Built as libuser32.so, libkernel32.so and libntdll.so for Mono. Hooks are kept by
 * handle; no keyboard events are delivered to them. The process calls report success.
 */
#include <pthread.h>

#define MAX_HOOKS 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int hooks[MAX_HOOKS];
static int next_hook = 1;
static int module;

/* user32 */
int SetProcessDPIAware(void)
{
    return 1;
}

int SetWindowsHookEx(int idHook, void *lpfn, void *hInstance, int threadId)
{
    int handle = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HOOKS; i++) {
        if (hooks[i] == 0) {
            handle = hooks[i] = next_hook++;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

int UnhookWindowsHookEx(int idHook)
{
    int found = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HOOKS && idHook != 0; i++) {
        if (hooks[i] == idHook) {
            hooks[i] = 0;
            found = 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

int CallNextHookEx(int idHook, int nCode, int wParam, void *lParam)
{
    return 0;
}

/* kernel32 */
void *GetModuleHandle(const char *lpModuleName)
{
    return &module;
}

/* ntdll: 0 is STATUS_SUCCESS */
int ZwSuspendProcess(void *process)
{
    return 0;
}

int ZwResumeProcess(void *process)
{
    return 0;
}
