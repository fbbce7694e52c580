// Stand-in for the published Google Sheets CSV export: serves <folder>/<id>/<name>.csv on loopback.
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public static class SheetServer
{
    // Serves in the background until the process ends; returns "http://127.0.0.1:PORT".
    public static string Start(string folder)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string address = "http://127.0.0.1:" + port;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                _ = Task.Run(() => Serve(context, folder));
            }
        });
        return address;
    }

    private static void Serve(HttpListenerContext context, string folder)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        Match match = Regex.Match(request.Url.AbsolutePath, "^/spreadsheets/d/([^/]+)/gviz/tq$");
        string name = request.QueryString["sheet"];
        string file = null;
        if (request.HttpMethod == "GET" && match.Success && request.QueryString["tqx"] == "out:csv"
            && name != null && Path.GetFileName(name) == name)
        {
            file = Path.Combine(folder, match.Groups[1].Value, name + ".csv");
        }
        if (file == null || !File.Exists(file))
        {
            response.StatusCode = 404;
            response.Close();
            return;
        }

        // Every line is a row and every comma starts a cell, with no CSV quoting read from the
        // file; each cell is then quoted, as the Sheets export writes it.
        string[] rows = File.ReadAllText(file).TrimEnd('\r', '\n').Split('\n');
        string csv = string.Join("\n", rows.Select(row =>
            string.Join(",", row.TrimEnd('\r').Split(',').Select(cell => "\"" + cell + "\""))));
        response.ContentType = "text/csv; charset=utf-8";
        response.Close(Encoding.UTF8.GetBytes(csv), false);
    }
}
