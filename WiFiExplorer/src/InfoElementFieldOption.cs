/*
 * Bit flags that combine with |, so Sort | Unique equals 3.
 */
using System;

namespace WiFiExplorer;

[Flags]
public enum InfoElementFieldOption
{
	None = 0,
	Sort = 1,
	Unique = 2
}
