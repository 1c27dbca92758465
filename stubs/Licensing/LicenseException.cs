// Stand-in for the outside licensing library's LicenseException.
using System;

public class LicenseException : Exception
{
    public LicenseException(string message)
        : base(message)
    {
    }
}
