using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using WindowsPhone;
using Xunit;

// one phone: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace wpbenchmark.Tests
{
    // WP Bench started on the stand-in phone in this process, as the emulator starts it, with what it prints
    internal sealed class Session : IDisposable
    {
        /// <summary>
        /// This is public so tests can check Closed.
        /// </summary>
        public readonly Phone Phone;

        private readonly Lines lines = new Lines();

        public Session()
        {
            // a battery time left by another test would be offered at the start: that offer has a test of its own
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile("wpbenchBURN.xml");
            }
            // The app prints into lines, not the console, so Output and Screen can read it back.
            this.Phone = new Phone(typeof(App).Assembly, this.lines);
            this.Phone.Start();
        }

        /// <summary>
        /// This is a copy, so it can be enumerated while the phone's threads keep writing.
        /// </summary>
        public string[] Output => this.lines.Snapshot();

        public int Count => this.Output.Length;

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                this.Phone.Execute(command);
            }
        }

        // the lines that "show" prints
        public string Screen()
        {
            // Lines from before "show" are skipped.
            int from = this.Count;
            this.Do("show");
            return string.Join("\n", this.lines.Snapshot().Skip(from));
        }

        // the screen, once it matches the pattern; waits for it
        public string WaitForScreen(string pattern, int seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string screen = this.Screen();
            // This polls every 100 ms, running "show" on each poll, until the pattern matches or
            // the time is up.
            while (!Regex.IsMatch(screen, pattern) && watch.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(100);
                screen = this.Screen();
            }
            // After a timeout this fails with the last screen.
            Assert.Matches(pattern, screen);
            return screen;
        }

        // the first line, from line number "from" on, that holds the text; waits for it
        public string WaitFor(string text, int seconds = 20, int from = 0)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                // This searches from "from", so lines printed before the call count too. Pass a
                // count to look only past a point.
                string line = this.lines.Snapshot().Skip(from).FirstOrDefault(l => l.Contains(text));
                if (line != null)
                {
                    return line;
                }
                Thread.Sleep(50);
            }
            // The failure lists the whole output.
            throw new Xunit.Sdk.XunitException("no line holds \"" + text + "\" in:\n" + string.Join("\n", this.lines.Snapshot()));
        }

        public void Dispose()
        {
            this.Phone.Close();
        }

        /// <summary>
        /// This keeps each WriteLine as one line, under a lock, because the phone writes from other
        /// threads. Base TextWriter sends a Write without a newline to Write(char), which does
        /// nothing here.
        /// </summary>
        private sealed class Lines : TextWriter
        {
            private readonly List<string> list = new List<string>();

            public override Encoding Encoding => Encoding.UTF8;

            public override void WriteLine(string value)
            {
                lock (this.list)
                {
                    this.list.Add(value);
                }
            }

            public string[] Snapshot()
            {
                lock (this.list)
                {
                    return this.list.ToArray();
                }
            }
        }
    }
}
