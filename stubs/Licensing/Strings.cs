// Stand-in for the outside licensing library's message strings (CynoNor.Licensing.Strings).
namespace CynoNor.Licensing;

public static class Strings
{
    public static string NoLicenseFound => "No licence was found.";

    public static string ProductNotLicensed(string product) => $"No licence was found for {product}.";
}
