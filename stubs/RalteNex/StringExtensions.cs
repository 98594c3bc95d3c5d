// Stand-in for the maker's RalteNex utilities: string helpers.
namespace RalteNex {
  public static class StringExtensions {
    /// <summary>fallback when s is null, empty or white space; otherwise s.</summary>
    public static string IfWhiteSpace(this string s, string fallback) {
      return string.IsNullOrWhiteSpace(s) ? fallback : s;
    }
  }
}
