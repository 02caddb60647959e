/*
 * Stand-in for the COM class registry. In the global namespace it is found before the imported
 * System.Runtime.InteropServices.Marshal, and maps the legacy component's CLSID to its stand-in.
 */
using System;

public static class Marshal
{
    public static Type GetTypeFromCLSID(Guid clsid)
    {
        if (clsid == new Guid("34AD9AC8-73CB-4B83-8EF4-7257804247B7"))
        {
            return typeof(LegacyToHybrisXFer.LegacyECATPull);
        }
        return System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(clsid);
    }
}
