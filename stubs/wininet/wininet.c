/* STAND-IN for Windows' wininet.dll, which Mono lacks: only InternetGetConnectedState, which the
 * registration program's connection monitor calls. Connected, with the LAN flag, while a network
 * interface other than loopback is up. Built by 001's build into libwininet.so beside the program. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *flags, int reserved)
{
	struct ifaddrs *list, *entry;
	int connected = 0;

	if (getifaddrs(&list) == 0) {
		for (entry = list; entry != NULL; entry = entry->ifa_next)
			if ((entry->ifa_flags & IFF_UP) && !(entry->ifa_flags & IFF_LOOPBACK))
				connected = 1;
		freeifaddrs(list);
	}
	*flags = connected ? INTERNET_CONNECTION_LAN : 0;
	return connected;
}
