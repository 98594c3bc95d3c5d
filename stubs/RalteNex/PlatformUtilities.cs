// Stand-in for the maker's RalteNex utilities: platform queries (the host sets the app version).
namespace RalteNex {
  public static class PlatformUtilities {
    /// <summary>The app version the host reports; null (the default) means unknown.</summary>
    public static string version { get; set; }

    public static string GetVersion() {
      return version;
    }
  }
}
