/* Stand-in for kernel32.dll's global memory functions, as XlsxCore.SetPaperSize calls
 * them on the handle from the stand-in PrinterSettings.GetHdevmode (stubs/PrinterSettings.cs).
 * That handle is plain malloc'ed memory (Marshal.AllocHGlobal), so locking gives the memory
 * itself and freeing is free(). Built by the library's build as libkernel32.dll.so. */
#include <stdlib.h>

void *GlobalLock(void *hMem)
{
	return hMem;
}

int GlobalUnlock(void *hMem)
{
	return 1;
}

void *GlobalFree(void *hMem)
{
	free(hMem);
	return NULL;
}
