// Stand-in for the maker's promo web server: ASP.NET Core's static files serve a www folder by the request's path, on 127.0.0.1 only.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

/// <summary>
/// Serves the files under a www folder. Kestrel answers origin-form request lines
/// ("GET /promo/admob.json HTTP/1.1") and the proxy-style absolute ones that WWW sends through
/// `http_proxy` ("GET http://promo.example/promo/admob.json HTTP/1.1") alike: only the path counts.
/// </summary>
public class PromoServer : IDisposable {
  private WebApplication _app;

  /// <summary>The bound port once started; 0 before.</summary>
  public int port { get; private set; }

  /// <summary>The www folder copied next to the program.</summary>
  public static string defaultWwwRoot {
    get { return Path.Combine(AppContext.BaseDirectory, "www"); }
  }

  /// <summary>Starts serving wwwRoot on 127.0.0.1:port (0 = a free port); `port` then tells the bound one.</summary>
  public void Start(string wwwRoot, int port = 0) {
    var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions {
      ContentRootPath = AppContext.BaseDirectory, WebRootPath = Path.GetFullPath(wwwRoot) });
    builder.Logging.ClearProviders();
    builder.WebHost.UseUrls("http://127.0.0.1:" + port);
    _app = builder.Build();
    _app.UseStaticFiles();
    _app.StartAsync().GetAwaiter().GetResult();
    this.port = new Uri(_app.Urls.First()).Port;
  }

  /// <summary>Blocks until Ctrl+C or SIGTERM stops the server.</summary>
  public void WaitForShutdown() {
    _app.WaitForShutdown();
  }

  public void Stop() {
    if (_app == null) return;
    _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    _app = null;
    port = 0;
  }

  public void Dispose() {
    Stop();
  }
}
