/*
 * Holds the client version numbers, whose defaults come from the field initializers, and the XML
 * version, which is 0 until set.
 */
using System;

[Serializable]
public class VersionInfo
{
    public byte CLIENT_MAJOR_VERSION = 1;
    public byte CLIENT_MIDDLE_VERSION = 35;
    public byte CLIENT_MINOR_VERSION = 1;
    public int CLIENT_FORCED_VERSION = 51;
    
    public int XML_VERSION;

    public VersionInfo()
    {
	}
}
