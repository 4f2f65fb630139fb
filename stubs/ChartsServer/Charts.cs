// Stand-in for the WP Bench charts web site (www.benchcharts.example), reached by the phone's browser as its proxy.
// It turns q back into the query the app built, keeps each published speed result and battery time with the
// device's name, and answers a page that greets the device and lists the charts, best first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace ChartsServer
{
    public static class Charts
    {
        // what MainPage.RVencrypt writes for each run of digits, taken back in the reverse order
        private static readonly string[] Replaced = { "q7", "~", "2q", "!", "1q7", "@", "9q", "$", "q5", "%", "q2", "^", "1q", "[", "w1", "(", "44", ")", "41", "_", "51", "-", "81", "`", "48", "{", "47", "}", "89", "]", "38", ".", "122", "|" };

        private static readonly List<Dictionary<string, string>> Speed = new List<Dictionary<string, string>>();

        private static readonly List<Dictionary<string, string>> Battery = new List<Dictionary<string, string>>();

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").WaitForShutdown();
        }

        public static WebApplication Start(string url)
        {
            WebApplication site = WebApplication.CreateSlimBuilder().Build();
            site.Urls.Add(url);
            site.MapGet("/wpb/indexV25.php", (HttpRequest request) => request.Query.ContainsKey("q")
                ? Results.Content(Page(request.Query["q"], request.Query["publishSpeed"] == "true", request.Query["publishBURN"] == "true"), "text/html")
                : Results.NotFound());
            site.Start();
            return site;
        }

        public static string Decode(string q)
        {
            for (int i = Replaced.Length - 2; i >= 0; i -= 2)
            {
                q = q.Replace(Replaced[i + 1], Replaced[i]);
            }

            // each character is its code plus its distance from the end, its 1s written q and its 6s w, then a 1
            string[] codes = q.Substring(0, q.Length - 1).Split('1');
            StringBuilder query = new StringBuilder();
            for (int k = 0; k < codes.Length; k++)
            {
                query.Append((char)(int.Parse(codes[k].Replace('q', '1').Replace('w', '6')) - (codes.Length - k)));
            }
            return query.ToString();
        }

        private static string Page(string q, bool publishSpeed, bool publishBurn)
        {
            Dictionary<string, string> device = Decode(q).Split('&').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
            StringBuilder page = new StringBuilder("<html><body><h1>WP Bench charts</h1><p>Hello, " + Html(device, "deviceName") + " by " + Html(device, "deviceManufacturer") + "!</p>");
            lock (Speed)
            {
                if (publishSpeed)
                {
                    Speed.Add(device);
                }
                if (publishBurn)
                {
                    Battery.Add(device);
                }

                page.Append("<h2>speed</h2><ol>");
                foreach (Dictionary<string, string> result in Speed.OrderByDescending(r => double.TryParse(r.GetValueOrDefault("speedScore"), out double score) ? score : 0))
                {
                    page.Append("<li>" + Html(result, "speedScore") + " " + Html(result, "deviceName") + ": cpu " + Html(result, "cpu1") + " / " + Html(result, "cpu2") + " L/s, data " + Html(result, "data1") + " / " + Html(result, "data2") + " MB/s, gpu " + Html(result, "gpuFPS") + " F/s</li>");
                }
                page.Append("</ol><h2>battery life</h2><ol>");
                foreach (Dictionary<string, string> result in Battery.OrderByDescending(r => TimeSpan.TryParse(r.GetValueOrDefault("burnTime"), out TimeSpan time) ? time : TimeSpan.Zero))
                {
                    page.Append("<li>" + Html(result, "burnTime") + " " + Html(result, "deviceName") + "</li>");
                }
            }
            return page.Append("</ol></body></html>").ToString();
        }

        private static string Html(Dictionary<string, string> values, string key)
        {
            return WebUtility.HtmlEncode(values.GetValueOrDefault(key, ""));
        }
    }
}
