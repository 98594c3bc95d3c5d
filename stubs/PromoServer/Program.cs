// Stand-in for the maker's promo web server: the console entry point (args: [port, 0 = free] [www folder]).
using System;
using System.Globalization;

internal static class Program {
  public static int Main(string[] args) {
    var port = 0;
    if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port)) {
      Console.Error.WriteLine("usage: PromoServer [port] [wwwRoot]");
      return 2;
    }
    var root = args.Length > 1 ? args[1] : PromoServer.defaultWwwRoot;

    using (var server = new PromoServer()) {
      server.Start(root, port);
      Console.WriteLine("listening on " + server.port);
      server.WaitForShutdown();
    }
    return 0;
  }
}
