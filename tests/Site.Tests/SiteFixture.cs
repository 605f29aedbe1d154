// Starts the site as start.sh does: the SQL Server stand-in, fastcgi-mono-server4 and nginx,
// on free loopback ports, with a fresh database in a copy of src/.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;
using Xunit;

/// <summary>
/// Every test class marked [Collection("site")] gets one shared SiteFixture, and xUnit runs that
/// collection's tests one at a time, so rows written by one test remain for the next.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

public class SiteFixture : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("site").FullName;
    readonly List<Process> processes = new();
    public string Site => Path.Combine(dir, "src");
    public string Url { get; }

    public SiteFixture()
    {
        File.SetUnixFileMode(dir, (UnixFileMode)0b111_101_101); // nginx's workers keep request bodies under it
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Site.slnx"))) root = Path.GetDirectoryName(root);
        // .db files are not copied, so no database from src carries into the copy.
        foreach (var file in Directory.GetFiles(Path.Combine(root, "src"), "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".db")))
        {
            var copy = Path.Combine(Site, Path.GetRelativePath(Path.Combine(root, "src"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Each port is found free and then released; the processes started below bind them.
        int db = FreePort(), fastcgi = FreePort(), web = FreePort();
        var config = Path.Combine(Site, "web.config");
        // Points the site's connection string at the port the database server gets below.
        File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,14330", "127.0.0.1," + db));
        File.WriteAllText(Path.Combine(dir, "nginx.conf"), File.ReadAllText(Path.Combine(root, "conf", "nginx.conf"))
            .Replace("@RUN@", dir).Replace("@PORT@", web.ToString()).Replace("@ROOT@", Site).Replace("@FASTCGI@", fastcgi.ToString()));
        Start("dotnet", $"{AppContext.BaseDirectory}SqlServer.dll {db} {Site}/App_Data/site.db");
        Start("fastcgi-mono-server4", $"/applications=/:{Site}/ /socket=tcp:127.0.0.1:{fastcgi}");
        Start("nginx", $"-c {dir}/nginx.conf -p {dir}");
        Url = $"http://127.0.0.1:{web}/";
        using var http = new HttpClient();
        // Polls every half second until the login page answers with success; connection failures
        // are swallowed for 60 seconds, after which one escapes and the constructor fails.
        for (var start = DateTime.Now; ; Thread.Sleep(500))
        {
            try
            {
                if (http.GetAsync(Url + "admin_login.aspx").Result.IsSuccessStatusCode) break;
            }
            catch (AggregateException) when (DateTime.Now - start < TimeSpan.FromSeconds(60)) { }
        }
    }

    void Start(string program, string arguments) =>
        processes.Add(Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true }));

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Runs SQL on the site's database file, for setting up rows and reading what the pages stored.
    public object Sql(string sql)
    {
        // Pooling=False closes the file after every call, so nothing stays open between a test's
        // queries.
        using var connection = new SqliteConnection($"Data Source={Site}/App_Data/site.db;Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        // Returns the first column of the first row: a long for SQLite integers, hence 0L in the
        // tests, and null for statements that return no rows.
        return command.ExecuteScalar();
    }

    public void Dispose()
    {
        // Kill(true) ends each process together with its children before the copy is deleted.
        foreach (var process in processes) process.Kill(true);
        Directory.Delete(dir, true);
    }
}
