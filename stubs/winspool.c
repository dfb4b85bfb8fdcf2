/* Stand-in for winspool.drv's DeviceCapabilities (ANSI), for the one printer of the
 * stand-in PrinterSettings (stubs/PrinterSettings.cs), as XlsxCore.GetPaperNumber asks it:
 * DC_PAPERNAMES gives the paper names in 64-byte slots, DC_PAPERS their Windows paper
 * numbers; with no buffer, the count. Any other printer: 0.
 * Built by the library's build as libwinspool.drv.so. */
#include <string.h>

#define DC_PAPERS 2
#define DC_PAPERNAMES 16

static const char *names[] = { "Letter", "A4", "A3", "B4", "B5" };
static const short papers[] = { 1, 9, 8, 12, 13 };
#define COUNT 5

int DeviceCapabilities(const char *device, const char *port, int capability, void *output, void *devMode)
{
	int i;

	if (device == NULL || strcmp(device, "Stand-in Printer") != 0)
	{
		return 0;
	}
	if (output != NULL)
	{
		for (i = 0; i < COUNT; i++)
		{
			if (capability == DC_PAPERNAMES)
			{
				strncpy((char *)output + i * 64, names[i], 64);
			}
			else if (capability == DC_PAPERS)
			{
				((short *)output)[i] = papers[i];
			}
		}
	}
	return COUNT;
}
