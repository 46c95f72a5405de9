// Stands in for the tour content server: the API host, the media host and the session endpoint the
// app names by fixed URLs. It answers from the files of its data folder. Clients reach it through
// HTTP_PROXY (absolute-form requests, any host) or directly; the host is ignored.
//   api/<version>/Request/<model>/       -> data/api/<model>/index.json
//   api/<version>/Request/<model>/<id>/  -> data/api/<model>/<id>.json, or else for institution the
//                                           entry of institution/index.json with that inst_id, as [ ]
//   media/<any>.<ext>                    -> data/media/<any>.<ext>, or else data/media/placeholder.<ext>
//   mobile/functions.php?method=...      -> data/mobile/functions.php, the call appended to the log
//   .../generate_204                     -> 204 No Content (the connectivity check)
//   any other path                       -> data/<path>, else 404
// --force-update answers every api request with data/api/force_update.json.
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

int port = 8089;
string data = Path.Combine(SourceDir(), "data"), log = null;
bool forceUpdate = false;
for (int i = 0; i < args.Length; i++)
    switch (args[i])
    {
        case "--port": port = int.Parse(args[++i]); break;
        case "--data": data = args[++i]; break;
        case "--log": log = args[++i]; break;
        case "--force-update": forceUpdate = true; break;
    }
data = Path.TrimEndingDirectorySeparator(Path.GetFullPath(data));
log = Path.GetFullPath(log ?? Path.Combine(Path.GetDirectoryName(data), "sessions.log"));
var logLock = new object();

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{port}");
Console.Out.Flush();
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

async Task Serve(TcpClient client)
{
    using (client)
    {
        var stream = client.GetStream();
        var buffer = new byte[16384];
        int n = 0;
        while (n < buffer.Length)
        {
            int read = await stream.ReadAsync(buffer, n, buffer.Length - n);
            if (read == 0) break;
            n += read;
            if (Encoding.ASCII.GetString(buffer, 0, n).Contains("\r\n\r\n")) break;
        }
        string[] line = Encoding.ASCII.GetString(buffer, 0, n).Split("\r\n")[0].Split(' ');
        if (line.Length < 3) return;

        // Proxy-form "GET http://host/path?query" and origin-form "GET /path?query" alike.
        string target = line[1].Contains("://") ? new Uri(line[1]).PathAndQuery : line[1];
        int q = target.IndexOf('?');
        string path = Uri.UnescapeDataString(q < 0 ? target : target[..q]).Trim('/');
        string query = q < 0 ? "" : target[(q + 1)..];

        var (status, type, body) = Answer(path, query);
        Console.WriteLine($"{line[0]} {line[1]} {status}");
        var head = new StringBuilder($"HTTP/1.1 {status} {(status == 200 ? "OK" : status == 204 ? "No Content" : "Not Found")}\r\n");
        if (status != 204) head.Append($"Content-Type: {type}\r\nContent-Length: {body.Length}\r\n");
        head.Append("Connection: close\r\n\r\n");
        await stream.WriteAsync(Encoding.ASCII.GetBytes(head.ToString()));
        if (line[0] != "HEAD") await stream.WriteAsync(body);
    }
}

(int, string, byte[]) Answer(string path, string query)
{
    if (path.EndsWith("generate_204")) return (204, null, null);
    string[] seg = path.Split('/');
    string file = path;
    if (seg.Length >= 4 && seg[0] == "api" && seg[2] == "Request")
    {
        file = forceUpdate ? "api/force_update.json"
            : seg.Length == 4 ? $"api/{seg[3]}/index.json" : $"api/{seg[3]}/{seg[4]}.json";
        if (!forceUpdate && seg.Length > 4 && seg[3] == "institution" && !File.Exists(Full(file)))
            return FromIndex("api/institution/index.json", "inst_id", seg[4]);
    }
    else if (path == "mobile/functions.php") Record(query);
    else if (seg[0] == "media" && !File.Exists(Full(file))) file = "media/placeholder" + Path.GetExtension(path);
    return File.Exists(Full(file)) ? (200, TypeOf(file), File.ReadAllBytes(Full(file))) : NotFound();
}

// The one entry of an index whose key holds the id, in a list as the API gives it.
(int, string, byte[]) FromIndex(string index, string key, string id)
{
    if (!File.Exists(Full(index))) return NotFound();
    var hit = JsonNode.Parse(File.ReadAllText(Full(index))).AsArray().FirstOrDefault(e => e?[key]?.ToString() == id);
    return hit == null ? NotFound() : (200, "application/json", Encoding.UTF8.GetBytes(new JsonArray(hit.DeepClone()).ToJsonString()));
}

void Record(string query)
{
    var pairs = query.Split('&').ToList();
    string method = pairs.FirstOrDefault(p => p.StartsWith("method=")) ?? "method=";
    pairs.Remove(method);
    string entry = method["method=".Length..] + " " + string.Join("&", pairs);
    lock (logLock) File.AppendAllText(log, entry + "\n");
    Console.WriteLine(entry);
}

string Full(string file) => Path.Combine(data, file);

(int, string, byte[]) NotFound() => (404, "text/plain", Encoding.ASCII.GetBytes("not found"));

string TypeOf(string file) => Path.GetExtension(file) switch
{
    ".json" or ".php" => "application/json",
    ".jpg" => "image/jpeg",
    ".png" => "image/png",
    ".mp4" => "video/mp4",
    ".mp3" => "audio/mpeg",
    ".ogg" => "audio/ogg",
    _ => "application/octet-stream"
};

static string SourceDir([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
