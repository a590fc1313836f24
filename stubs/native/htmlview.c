/* Stand-in for the Windows CE HTML control library htmlview.dll: there is no HTML control here,
   so registering it does nothing. */
#include <stdint.h>

int InitHTMLControl(intptr_t instance) { return 1; }
