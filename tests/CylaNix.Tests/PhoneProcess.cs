using System.Diagnostics;
using System.Text;

namespace CylaNix.Tests
{
    /// <summary>
    /// Runs an app on the phone stand-in in a process of its own, as the README's start command does, and talks to it
    /// through its console. Each phone has its own data folder unless it is given one (a restart on the same phone).
    /// </summary>
    public sealed class PhoneProcess : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        // Where the output stood when the last command was sent: the next WaitFor also sees that command's reply.
        int sent = -1;

        public string DataHome { get; }

        public PhoneProcess(string app, string dataHome = null, params string[] settings)
        {
            DataHome = dataHome ?? Path.Combine(Path.GetTempPath(), "cylanix-phone-" + Guid.NewGuid().ToString("N"));
            var device = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "CylaNix.Tests"), Path.Combine("stubs", "Device")), "Device.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            info.ArgumentList.Add(device);
            info.ArgumentList.Add(app);
            foreach (var setting in settings)
            {
                info.ArgumentList.Add("--setting");
                info.ArgumentList.Add(setting);
            }
            info.Environment["XDG_DATA_HOME"] = DataHome;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>The CRM app on a new phone, pointed at the host and signed in as admin, on its main page.</summary>
        public static PhoneProcess CrmAdmin(string host)
        {
            var phone = new PhoneProcess("crm");
            phone.WaitFor("Enter your CRM URL");
            phone.Send("type demo.sample-server.example " + host).Send("tap Save");
            phone.WaitFor("Please Login to Continue");
            phone.Send("type Username admin").Send("type Password admin123").Send("tap Sign In");
            phone.WaitFor("<Menu>");
            return phone;
        }

        /// <summary>Sends one command line, e.g. "tap Save" or "type Username admin".</summary>
        public PhoneProcess Send(string command)
        {
            lock (output) sent = output.Length;
            process.StandardInput.WriteLine(command);
            return this;
        }

        /// <summary>Shows the screen until it has the text; returns what the phone printed meanwhile.</summary>
        public string WaitFor(string text, int seconds = 30)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            int start;
            lock (output) start = sent >= 0 ? sent : output.Length;
            sent = -1;
            while (true)
            {
                process.StandardInput.WriteLine("show");
                Thread.Sleep(400);
                string seen;
                lock (output) seen = output.ToString(start, output.Length - start);
                if (seen.Contains(text))
                    return seen;
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("'" + text + "' was not shown; the phone printed:\n" + seen);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                Send("quit");
                if (!process.WaitForExit(5000))
                    process.Kill(true);
            }
        }
    }
}
