// Stand-in for the maker's promo web server: serves the files under a www folder by the request's path, on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A tiny HTTP/1.1 file server on a plain TcpListener. It answers origin-form request lines
/// ("GET /promo/admob.json HTTP/1.1") and proxy-style absolute ones ("GET http://any.host/promo/admob.json
/// HTTP/1.1") alike: only the path counts, whatever the host. GET only; one request per connection.
/// </summary>
public class PromoServer : IDisposable {
  private TcpListener _listener;
  private CancellationTokenSource _cancel;
  private Task _acceptLoop;
  private string _root;

  /// <summary>The bound port once started; 0 before.</summary>
  public int port { get; private set; }

  /// <summary>The www folder copied next to the program.</summary>
  public static string defaultWwwRoot {
    get { return Path.Combine(AppContext.BaseDirectory, "www"); }
  }

  /// <summary>Starts serving wwwRoot on 127.0.0.1:port (0 = a free port); `port` then tells the bound one.</summary>
  public void Start(string wwwRoot, int port = 0) {
    var root = Path.GetFullPath(wwwRoot);
    if (!Directory.Exists(root)) throw new DirectoryNotFoundException("No www folder at " + root);
    _root = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

    _listener = new TcpListener(IPAddress.Loopback, port);
    _listener.Start();
    this.port = ((IPEndPoint)_listener.LocalEndpoint).Port;
    _cancel = new CancellationTokenSource();
    _acceptLoop = AcceptLoop(_listener, _cancel.Token);
  }

  public void Stop() {
    if (_listener == null) return;
    _cancel.Cancel();
    _listener.Stop();
    _acceptLoop.Wait(TimeSpan.FromSeconds(2));
    _cancel.Dispose();
    _listener = null;
    _cancel = null;
    _acceptLoop = null;
    port = 0;
  }

  public void Dispose() {
    Stop();
  }

  private async Task AcceptLoop(TcpListener listener, CancellationToken cancel) {
    while (!cancel.IsCancellationRequested) {
      TcpClient client;
      try {
        client = await listener.AcceptTcpClientAsync(cancel);
      } catch (OperationCanceledException) {
        return;
      } catch (SocketException) {
        return;
      } catch (ObjectDisposedException) {
        return;
      }
      _ = Task.Run(() => Serve(client));
    }
  }

  private void Serve(TcpClient client) {
    using (client) {
      try {
        client.ReceiveTimeout = 10000;
        client.SendTimeout = 10000;
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII, false, 4096, true);
        var requestLine = reader.ReadLine();
        if (string.IsNullOrEmpty(requestLine)) return;
        // Headers are read and ignored; a GET has no body.
        while (!string.IsNullOrEmpty(reader.ReadLine())) {
        }

        var parts = requestLine.Split(' ');
        if (parts.Length != 3 || !parts[2].StartsWith("HTTP/", StringComparison.Ordinal)) {
          Respond(stream, 400, "Bad Request", null, requestLine);
          return;
        }
        if (parts[0] != "GET") {
          Respond(stream, 405, "Method Not Allowed", null, requestLine);
          return;
        }
        var path = RequestPath(parts[1]);
        var file = path == null ? null : FindFile(path);
        if (file == null) {
          Respond(stream, path == null ? 400 : 404, path == null ? "Bad Request" : "Not Found", null, requestLine);
          return;
        }
        Respond(stream, 200, "OK", file, requestLine);
      } catch (IOException) {
      } catch (SocketException) {
      }
    }
  }

  /// <summary>The decoded path of an origin-form or absolute request target; null when unusable.</summary>
  private static string RequestPath(string target) {
    string path;
    if (target.StartsWith("/", StringComparison.Ordinal)) {
      path = target;
      var end = path.IndexOfAny(new[] { '?', '#' });
      if (end >= 0) path = path.Substring(0, end);
    } else {
      Uri uri;
      if (!Uri.TryCreate(target, UriKind.Absolute, out uri) ||
          (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) {
        return null;
      }
      path = uri.AbsolutePath;
    }
    try {
      return Uri.UnescapeDataString(path);
    } catch (UriFormatException) {
      return null;
    }
  }

  /// <summary>The file under the root for the path, or null when there is none (or it lies outside).</summary>
  private string FindFile(string path) {
    var relative = path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
    if (relative.Length == 0 || relative.IndexOf('\0') >= 0) return null;
    var full = Path.GetFullPath(Path.Combine(_root, relative));
    if (!full.StartsWith(_root, StringComparison.Ordinal) || !File.Exists(full)) return null;
    return full;
  }

  private static void Respond(Stream stream, int status, string reason, string file, string requestLine) {
    byte[] body = file != null ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes(status + " " + reason + "\n");
    var contentType = file == null ? "text/plain; charset=utf-8"
        : file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "application/octet-stream";
    var header = "HTTP/1.1 " + status + " " + reason + "\r\n" +
                 "Content-Type: " + contentType + "\r\n" +
                 "Content-Length: " + body.Length + "\r\n" +
                 "Cache-Control: no-cache\r\n" +
                 "Connection: close\r\n\r\n";
    var headerBytes = Encoding.ASCII.GetBytes(header);
    stream.Write(headerBytes, 0, headerBytes.Length);
    stream.Write(body, 0, body.Length);
    stream.Flush();
    Console.WriteLine(requestLine + " -> " + status);
  }
}
