/* Stand-in for the Windows CE system library coredll.dll: only the functions that MPE calls
   (HtmlViewer's window calls, PocketAccessMpeDatabase's volume calls). There is no CE window
   system here, so they do nothing and answer as a call that worked would. */
#include <stdint.h>

typedef intptr_t handle;

handle FindWindowW(const void *className, const void *windowName) { return 1; }
handle LoadLibraryW(const void *name) { return 1; }
handle GetModuleHandle(const void *name) { return 1; }
handle CreateWindowExW(handle exStyle, const void *className, const void *windowName, handle style,
                       handle x, handle y, handle width, handle height,
                       handle parent, handle menu, handle instance, handle param) { return 1; }
handle MoveWindow(handle window, handle x, handle y, handle width, handle height) { return 1; }
handle SetFocus(handle window) { return 0; }
handle PostMessageW(handle window, handle message, handle wParam, handle lParam) { return 1; }
handle SendMessageW(handle window, handle message, handle wParam, handle lParam) { return 0; }
handle GetWindow(handle window, handle command) { return 0; }
handle DestroyWindow(handle window) { return 1; }
handle ShowWindow(handle window, handle command) { return 1; }
int CeMountDBVol(void *guid, const void *volume, int flags) { return 1; }
int CeFlushDBVol(void *guid) { return 1; }
int CeUnmountDBVol(void *guid) { return 1; }
