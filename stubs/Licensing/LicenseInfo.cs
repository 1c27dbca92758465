// Stand-in for the outside licensing library's licence record (LicenseInfo) and its look-up.
// The project ships no licence, so the look-up finds none and every licence check refuses.
using System;
using System.Collections.Generic;

public sealed class LicenseInfo
{
    private LicenseInfo()
    {
    }

    public string Product { get; private set; } = string.Empty;

    public DateTimeOffset ExpirationDate { get; private set; }

    /// <summary>Finds the installed licences: there are none, so the collection is always empty.</summary>
    public static IReadOnlyCollection<LicenseInfo> FindLicenses(string? path) => Array.Empty<LicenseInfo>();

    public bool IsValidForProduct(string product) => string.Equals(Product, product, StringComparison.Ordinal);

    public void ValidateBuildDate(DateTimeOffset buildDate)
    {
        if (buildDate > ExpirationDate)
            throw new LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);
    }

    public void ValidateProduct(string product)
    {
        if (!IsValidForProduct(product))
            throw new LicenseException(CynoNor.Licensing.Strings.ProductNotLicensed(product));
    }

    public void Validate(bool requireProduct, bool allowExpired)
    {
        if (!allowExpired && ExpirationDate < DateTimeOffset.UtcNow)
            throw new LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);
    }

    public sealed class LicenseQuery
    {
        public string product = string.Empty;

        public bool Matches(LicenseInfo license) => license.IsValidForProduct(product);
    }

    public static class LicenseComparers
    {
        public static class LicenseExpiryComparer
        {
            public static DateTimeOffset GetExpiry(LicenseInfo license) => license.ExpirationDate;
        }
    }
}
