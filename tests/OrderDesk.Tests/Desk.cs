using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace OrderDesk.Tests;

/// <summary>
/// Runs the order desk as the README starts it (start.sh, in a folder of its own, with a command
/// script on standard input) against the replacement server on a fresh copy of the seed data, whose
/// dates are moved so that the seed's last day, 2026-12-14, is today.
/// </summary>
public sealed class Desk
{
    static readonly string Root = FindRoot();
    public readonly string Dir = Directory.CreateTempSubdirectory("desk").FullName;
    public readonly int Port;
    readonly StringBuilder output = new StringBuilder();
    Process process;

    public Desk(Action<XDocument> edit = null)
    {
        TimeSpan shift = DateTime.Today - new DateTime(2026, 12, 14);
        string seed = Regex.Replace(File.ReadAllText(Path.Combine(Root, "stubs/ShopServer/seed.xml")), @"\d{4}-\d\d-\d\d",
            m => DateTime.Parse(m.Value).Add(shift).ToString("yyyy-MM-dd"));
        XDocument data = XDocument.Parse(seed);
        edit?.Invoke(data);
        data.Save(DataFile);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
    }

    public string DataFile => Path.Combine(Dir, "data.xml");

    public static string Day(int daysFromToday) => DateTime.Today.AddDays(daysFromToday).ToString("yyyy-MM-dd");

    /// <summary>The order number that the desk shows for an order of that day.</summary>
    public static string OdNum(int daysFromToday, string odIdx) => "D" + Day(daysFromToday).Replace("-", "") + odIdx;

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "start.sh")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>The server's order, as its data file holds it now.</summary>
    public XElement Order(string odIdx) => XDocument.Load(DataFile).Descendants("order").Single(o => (string)o.Attribute("od_idx") == odIdx);

    /// <summary>Starts the server and the desk by start.sh, or the desk alone against another server.</summary>
    public void Start(string serverUrl = null)
    {
        output.Clear();
        var info = new ProcessStartInfo(serverUrl == null ? "bash" : "dotnet", serverUrl == null
            ? $"\"{Root}/start.sh\" data.xml {Port}" : $"\"{Root}/src/bin/Debug/net10.0/OrderDesk.dll\" {serverUrl}")
        {
            WorkingDirectory = Dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        process = Process.Start(info);
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    public void Send(params string[] commands)
    {
        foreach (string c in commands)
            process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    public string Output
    {
        get { lock (output) return output.ToString(); }
    }

    /// <summary>Waits until the output holds the text, and returns the output.</summary>
    public string WaitFor(string text)
    {
        for (int i = 0; i < 600 && !Output.Contains(text); i++)
            Thread.Sleep(100);
        Assert.Contains(text, Output);
        return Output;
    }

    /// <summary>Waits up to 5 s until done() holds, as for what the printer helper writes.</summary>
    public static void WaitUntil(Func<bool> done)
    {
        for (int i = 0; i < 50 && !done(); i++)
            Thread.Sleep(100);
    }

    /// <summary>Ends the input and waits for the program; returns all it printed.</summary>
    public string Finish()
    {
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120_000), "the program did not end");
        process.WaitForExit();
        return Output;
    }

    public string Run(params string[] commands)
    {
        Start();
        Send(commands);
        return Finish();
    }

    /// <summary>Signs in (boss1 unless named) and waits for the first order list.</summary>
    public static string[] SignIn(string id = "boss1", string pass = "pass1111") =>
        new[] { "type InputFieldId " + id, "type InputFieldPass " + pass, "click ButtonLogin", "wait 2" };

    /// <summary>The lines printed by the k-th `screen` command (1 for the first).</summary>
    public static string Screen(string output, int k = 1)
    {
        string[] parts = output.Split("> screen\n");
        string part = parts[k];
        int end = part.IndexOf("\n> ", StringComparison.Ordinal);
        return end < 0 ? part : part.Substring(0, end);
    }

    /// <summary>Changes the server's data file while the program runs, in one move.</summary>
    public void SaveData(Action<XDocument> edit)
    {
        XDocument data = XDocument.Load(DataFile);
        edit(data);
        data.Save(DataFile + ".new");
        File.Move(DataFile + ".new", DataFile, true);
    }

    public void Signal(string signal)
    {
        Process.Start("pkill", $"-{signal} -f \"ShopServer.dll {Port}\"").WaitForExit();
    }
}
