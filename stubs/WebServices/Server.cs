// Local stand-in for the three web services the app calls by fixed URL: the feedback service
// (http://feedback.example/run.php), the exam-results service
// (http://exam-results.example/aos-giris.php) and the PDF report service
// (http://www.zenvero.com/teas/pdf.php and /teas/pdfOgr.php). The app keeps its URLs; with the
// http_proxy setting pointing at this program (http_proxy=http://127.0.0.1:PORT) the requests
// arrive here in proxy form and are answered by path, whatever the host.
//
// Settings: --port N or WEBSERVICES_PORT (default 8765), --data DIR or WEBSERVICES_DATA (default
// ./webservices-data). Feedback goes to feedback.txt, exam results to results.txt and PDFs to
// pdf/<name>.pdf in the data folder; the PDFs are served back at /pdf/<name>.pdf.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace WebServices
{
    /// <summary>
    /// All handlers are static methods. Create maps each route to them and passes the data folder,
    /// PDF folder and one file lock through closures, while Main only resolves the port and folder
    /// and then starts the app.
    /// </summary>
    public static class Server
    {
        public const int DefaultPort = 8765;
        public const string DefaultDataFolder = "webservices-data";

        /// <summary>
        /// Guards the check-and-set of PdfSharpCore's process-wide font resolver in UseDejaVuFonts,
        /// so concurrent Create calls do not both install one.
        /// </summary>
        private static readonly object fontLock = new object();
        /// <summary>
        /// UTF-8 without a preamble, so feedback.txt and results.txt never begin with a byte-order
        /// mark when the first append creates them.
        /// </summary>
        private static readonly Encoding NoBom = new UTF8Encoding(false);

        /// <summary>
        /// Environment variables give the starting values and arguments override them. An unknown
        /// argument, or --port or --data given last with no value, falls to the usage branch and
        /// exits with code 2.
        /// </summary>
        public static int Main(string[] args)
        {
            string portText = Environment.GetEnvironmentVariable("WEBSERVICES_PORT");
            string dataDir = Environment.GetEnvironmentVariable("WEBSERVICES_DATA");
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg == "--port" && i + 1 < args.Length)
                {
                    // The pre-increment consumes the value, so the next pass of the loop does not
                    // treat it as an argument.
                    portText = args[++i];
                }
                else if (arg.StartsWith("--port=", StringComparison.Ordinal))
                {
                    portText = arg.Substring("--port=".Length);
                }
                else if (arg == "--data" && i + 1 < args.Length)
                {
                    dataDir = args[++i];
                }
                else if (arg.StartsWith("--data=", StringComparison.Ordinal))
                {
                    dataDir = arg.Substring("--data=".Length);
                }
                else
                {
                    Console.Error.WriteLine("Unknown argument: " + arg);
                    Console.Error.WriteLine("Usage: WebServices [--port N] [--data DIR]");
                    return 2;
                }
            }

            int port = DefaultPort;
            if (!string.IsNullOrWhiteSpace(portText))
            {
                // NumberStyles.None allows digits only, so the Trim is needed and signs fail.
                // "70000" parses but fails the range check, "-1" and "+80" fail to parse, and "0"
                // passes and makes Kestrel pick a free port.
                if (!int.TryParse(portText.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port) || port > 65535)
                {
                    Console.Error.WriteLine("Invalid port: " + portText);
                    return 2;
                }
            }
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                // The default folder sits under the current directory, not next to the executable.
                dataDir = Path.Combine(Directory.GetCurrentDirectory(), DefaultDataFolder);
            }

            WebApplication app = Create(port, dataDir);
            app.Start();
            // app.Urls is read after Start, so it shows the bound address, including the real port
            // when 0 was asked for.
            Console.WriteLine("Listening on " + string.Join(", ", app.Urls) + ", data in " + Path.GetFullPath(dataDir));
            // Blocks until the host is told to shut down, and 0 is returned only after that.
            app.WaitForShutdown();
            return 0;
        }

        /// <summary>
        /// Builds the server on 127.0.0.1:port (0 picks a free port; read app.Urls after
        /// StartAsync) with every endpoint mapped. It is not started.
        /// </summary>
        public static WebApplication Create(int port, string dataDir)
        {
            // Resolved once to an absolute path, so the handlers below do not depend on later
            // changes of the current directory.
            string data = Path.GetFullPath(dataDir);
            string pdfDir = Path.Combine(data, "pdf");
            // Creating the pdf subfolder also creates the data folder, so the first append to
            // feedback.txt or results.txt has a folder to land in. Folders that already exist are
            // left as they are.
            Directory.CreateDirectory(pdfDir);
            // Must run before any XFont is built, and the first XFont is built inside a PDF
            // request.
            UseDejaVuFonts();

            // Args is empty, so the host's configuration never sees the process arguments that
            // Main has already parsed.
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.Listen(IPAddress.Loopback, port);
                // Raises Kestrel's body limit to 104,857,600 bytes (100 MiB), so PDF requests
                // carrying base64 images fit. Larger bodies are refused before any handler sees
                // them.
                options.Limits.MaxRequestBodySize = 100L * 1024 * 1024;
            });
            WebApplication app = builder.Build();
            // One lock per built app, shared by the feedback and exam-result handlers, so appends
            // from concurrent requests never interleave within either file.
            object fileLock = new object();

            app.MapGet("/run.php", (HttpContext context) =>
            {
                // Query values arrive decoded, with '+' read as a space. A missing key gives an
                // empty string, and a repeated key gives its values joined with commas.
                string mail = context.Request.Query["mail"].ToString();
                string isim = context.Request.Query["isim"].ToString();
                string mesaj = context.Request.Query["mesaj"].ToString();
                if (string.IsNullOrWhiteSpace(mail) || string.IsNullOrWhiteSpace(isim) || string.IsNullOrWhiteSpace(mesaj))
                {
                    return Results.Text("mail, isim ve mesaj gerekli", "text/plain; charset=utf-8", null, 400);
                }
                // One tab-separated record per line: time, mail, isim, mesaj. Each value is
                // flattened by OneLine, so embedded line breaks or tabs cannot split the record.
                string line = Now() + "\t" + OneLine(mail) + "\t" + OneLine(isim) + "\t" + OneLine(mesaj);
                lock (fileLock)
                {
                    File.AppendAllText(Path.Combine(data, "feedback.txt"), line + "\n", NoBom);
                }
                return Results.Text("OK", "text/plain; charset=utf-8");
            });

            app.MapGet("/aos-giris.php", (HttpContext context) =>
            {
                // The raw query string is passed with its leading '?', because ExamResults parses
                // it itself.
                return ExamResults(context.Request.QueryString.Value, data, fileLock);
            });

            app.MapPost("/teas/pdf.php", async (HttpContext context) =>
            {
                JsonElement root;
                // Empty or malformed bodies fail TryReadJson, so they get the same 400 answer as a
                // body with the wrong shape.
                if (!TryReadJson(await ReadBody(context), out root)
                    || root.ValueKind != JsonValueKind.Object
                    || !root.TryGetProperty("myList", out JsonElement list)
                    || list.ValueKind != JsonValueKind.Array)
                {
                    return Results.Text("beklenen: {\"myList\":[...]}", "text/plain; charset=utf-8", null, 400);
                }
                // Every element is checked before anything is drawn, so one non-object entry
                // rejects the whole request and no PDF is written. An empty myList passes and
                // yields the single "no result" page.
                List<JsonElement> items = new List<JsonElement>();
                foreach (JsonElement item in list.EnumerateArray())
                {
                    if (item.ValueKind != JsonValueKind.Object)
                    {
                        return Results.Text("myList ogeleri nesne olmali", "text/plain; charset=utf-8", null, 400);
                    }
                    items.Add(item);
                }
                // The response body is the URL of the saved PDF, which the /pdf/{name} route below
                // serves.
                return Results.Text(SavePdf(items, pdfDir, context), "text/plain; charset=utf-8");
            });

            app.MapPost("/teas/pdfOgr.php", async (HttpContext context) =>
            {
                JsonElement root;
                // Same contract as /teas/pdf.php, but with a single result object: it builds a
                // one-page PDF and answers with its URL.
                if (!TryReadJson(await ReadBody(context), out root) || root.ValueKind != JsonValueKind.Object)
                {
                    return Results.Text("beklenen: tek bir sonuc nesnesi", "text/plain; charset=utf-8", null, 400);
                }
                return Results.Text(SavePdf(new List<JsonElement> { root }, pdfDir, context), "text/plain; charset=utf-8");
            });

            app.MapGet("/pdf/{name}", (string name) =>
            {
                // The combined path is used only after IsSafePdfName has passed, and that check
                // admits no path separators, so the file always lies directly in pdfDir.
                string file = Path.Combine(pdfDir, name);
                if (!IsSafePdfName(name) || !File.Exists(file))
                {
                    return Results.NotFound();
                }
                // Streams the stored file as application/pdf. Nothing in this server deletes PDFs,
                // so a returned URL keeps working.
                return Results.File(file, "application/pdf");
            });

            return app;
        }

        // The query is read raw: the kinds are bare keys, and '+' is kept as it is rather than
        // read as a space.
        private static IResult ExamResults(string rawQuery, string data, object fileLock)
        {
            // QueryString.Value is null or empty when there is no query and otherwise starts with
            // '?', which is trimmed off before splitting.
            string query = (rawQuery ?? string.Empty).TrimStart('?');
            string verigonder = null;
            bool ogrenci = false;
            bool ogretmen = false;
            // Each part is split at its first '='. A key with no '=' is bare, which is how
            // topluogrenci and topluogretmen are given, and only the first verigonder is kept.
            foreach (string part in query.Split('&'))
            {
                int eq = part.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                if (key == "verigonder" && verigonder == null)
                {
                    // UnescapeDataString decodes %XX escapes but leaves '+' alone. So
                    // verigonder=1|a+b gives 1|a+b, where Request.Query would give 1|a b.
                    verigonder = eq < 0 ? string.Empty : Uri.UnescapeDataString(part.Substring(eq + 1));
                }
                else if (key == "topluogrenci")
                {
                    ogrenci = true;
                }
                else if (key == "topluogretmen")
                {
                    ogretmen = true;
                }
            }

            // Covers a missing key as well as verigonder= or a bare verigonder, both of which
            // leave the value empty.
            if (string.IsNullOrEmpty(verigonder))
            {
                return Results.Text("HATA: verigonder eksik", "text/plain; charset=utf-8", null, 400);
            }
            // Exactly one kind is accepted. When both flags are present, or both are absent, they
            // are equal and the request is rejected.
            if (ogrenci == ogretmen)
            {
                return Results.Text("HATA: topluogrenci ya da topluogretmen gerekli", "text/plain; charset=utf-8", null, 400);
            }
            // Records are comma-separated, and each needs exactly nine '|'-separated fields, that
            // is eight bars. For example, a|b|c|d|e|f|g|h|i passes and a|b fails.
            string[] records = verigonder.Split(',');
            // All records are checked before any line is written, so one bad record leaves
            // results.txt untouched.
            foreach (string record in records)
            {
                if (record.Split('|').Length != 9)
                {
                    return Results.Text("HATA: her kayit dokuz alanli olmali", "text/plain; charset=utf-8");
                }
            }

            string kind = ogrenci ? "topluogrenci" : "topluogretmen";
            // One timestamp is taken for the whole batch, so every line from a request carries the
            // same time.
            string time = Now();
            StringBuilder lines = new StringBuilder();
            foreach (string record in records)
            {
                // Line layout is time, tab, kind, tab, then the record with its '|' fields intact.
                // OneLine only swaps CR, LF and tab for spaces.
                lines.Append(time).Append('\t').Append(kind).Append('\t').Append(OneLine(record)).Append('\n');
            }
            // The batch goes out in one append under the shared lock, so its lines stay together
            // in the file.
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(data, "results.txt"), lines.ToString(), NoBom);
            }
            return Results.Text("OK", "text/plain; charset=utf-8");
        }

        private static async Task<string> ReadBody(HttpContext context)
        {
            // Decodes as UTF-8 unless the body starts with a byte-order mark, which then picks the
            // encoding. The whole body is read into memory, up to the Kestrel limit set in Create.
            using (StreamReader reader = new StreamReader(context.Request.Body, Encoding.UTF8, true))
            {
                return await reader.ReadToEndAsync();
            }
        }

        private static bool TryReadJson(string body, out JsonElement root)
        {
            try
            {
                // An empty body throws JsonException like any other malformed text, so it also
                // ends up as false.
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    // Clone copies the element out of the document, which is disposed at the end
                    // of the using block; the uncloned RootElement would be unusable afterwards.
                    root = doc.RootElement.Clone();
                    return true;
                }
            }
            catch (JsonException)
            {
                root = default(JsonElement);
                return false;
            }
        }

        private static string SavePdf(List<JsonElement> results, string pdfDir, HttpContext context)
        {
            // A new GUID in N format gives 32 hex digits, so every name is fresh and passes
            // IsSafePdfName.
            string name = Guid.NewGuid().ToString("N") + ".pdf";
            using (PdfDocument doc = new PdfDocument())
            {
                doc.Info.Title = "Sınav sonuçları";
                // With no results, a one-page "no result" document is made instead, because
                // PdfSharpCore will not save a document without pages.
                if (results.Count == 0)
                {
                    PdfPage page = doc.AddPage();
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.DrawString("Sonuç yok.", Font(14, true), XBrushes.Black, new XPoint(50, 70));
                    }
                }
                foreach (JsonElement result in results)
                {
                    // Each result gets a page of its own, in the order given.
                    DrawResult(doc.AddPage(), result);
                }
                // The file is written before the URL is returned, so the link works as soon as the
                // client receives it.
                doc.Save(Path.Combine(pdfDir, name));
            }

            IPAddress local = context.Connection.LocalIpAddress ?? IPAddress.Loopback;
            if (local.IsIPv4MappedToIPv6)
            {
                local = local.MapToIPv4();
            }
            string host = local.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? "[" + local + "]" : local.ToString();
            return "http://" + host + ":" + context.Connection.LocalPort.ToString(CultureInfo.InvariantCulture) + "/pdf/" + name;
        }

        private static void DrawResult(PdfPage page, JsonElement result)
        {
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
                // Layout is in points from the page's top-left. The left margin is 50 points, the
                // same margin is kept on the right, and y moves down as each block is drawn.
                double left = 50;
                double width = page.Width.Point - 2 * left;
                double y = 60;
                XFont title = Font(16, true);
                XFont label = Font(11, true);
                XFont value = Font(11, false);

                // The test name is drawn first as a wrapped title and appears again as the first
                // table row.
                y = DrawWrapped(gfx, OrDash(Text(result, "testadi")), title, left, y, width);
                y += 6;
                // Missing or blank text fields show '-'. Counts and scores show 0 when absent or
                // not numeric, because Number falls back to 0, and Net 12.5 prints as 12.5 in
                // every culture.
                string[,] rows =
                {
                    { "Test adı", OrDash(Text(result, "testadi")) },
                    { "Test başlığı", OrDash(Text(result, "testbaslik")) },
                    { "Test kodu", OrDash(Text(result, "testno")) },
                    { "Öğrenci no", OrDash(Text(result, "ono")) },
                    { "Adı", OrDash(Text(result, "adi")) },
                    { "Doğru", Int(result, "Dogru").ToString(CultureInfo.InvariantCulture) },
                    { "Yanlış", Int(result, "Yanlis").ToString(CultureInfo.InvariantCulture) },
                    { "Boş", Int(result, "Bos").ToString(CultureInfo.InvariantCulture) },
                    { "Net", Float(result, "Net").ToString(CultureInfo.InvariantCulture) },
                    { "Puan", Float(result, "Puan").ToString(CultureInfo.InvariantCulture) }
                };
                for (int i = 0; i < rows.GetLength(0); i++)
                {
                    // Label and value share the row's top y. The value column starts 110 points
                    // in, and its wrapped height plus 2 points sets the next row's top.
                    gfx.DrawString(rows[i, 0] + ":", label, XBrushes.Black, new XPoint(left, y + label.Height));
                    y = DrawWrapped(gfx, rows[i, 1], value, left + 110, y, width - 110) + 2;
                }

                y += 14;
                gfx.DrawString("Optik form", label, XBrushes.Black, new XPoint(left, y + label.Height));
                y += label.Height + 8;
                // The image box runs from here to 50 points above the page bottom. A missing or
                // undecodable image, or a box with no room, leaves a gray placeholder.
                if (!DrawOptik(gfx, Text(result, "optik"), left, y, width, page.Height.Point - 50 - y))
                {
                    gfx.DrawString("(görüntü yok)", value, XBrushes.Gray, new XPoint(left, y + value.Height));
                }
            }
        }

        // Draws the base64 PNG scaled down to fit the box; false if there is no usable image.
        private static bool DrawOptik(XGraphics gfx, string base64, double x, double y, double width, double height)
        {
            // A box with no room is treated like a missing image; this happens when the table has
            // pushed y past the bottom margin.
            if (string.IsNullOrEmpty(base64) || width <= 0 || height <= 0)
            {
                return false;
            }
            try
            {
                byte[] png = Convert.FromBase64String(base64);
                // XImage.FromStream takes a factory, so each call opens a fresh MemoryStream over
                // the same decoded bytes.
                using (XImage image = XImage.FromStream(() => new MemoryStream(png)))
                {
                    double w = image.PointWidth;
                    double h = image.PointHeight;
                    if (w <= 0 || h <= 0)
                    {
                        return false;
                    }
                    // Scale is capped at 1, so images only shrink. An 800x600-point image in a
                    // 495x300 box gives min(0.62, 0.5) = 0.5 and is drawn at 400x300, while a
                    // small image keeps its own size.
                    double scale = Math.Min(1.0, Math.Min(width / w, height / h));
                    gfx.DrawImage(image, x, y, w * scale, h * scale);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Draws text word-wrapped in the given width and returns the y below it.
        private static double DrawWrapped(XGraphics gfx, string text, XFont font, double x, double y, double width)
        {
            string line = string.Empty;
            // Splits on single spaces only, so double spaces give empty words. The first word of a
            // line is always taken, so a word wider than width is drawn alone and runs past the
            // right edge.
            foreach (string word in text.Split(' '))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && gfx.MeasureString(candidate, font).Width > width)
                {
                    // y moves down one line height before drawing, so each DrawString gets the
                    // line's baseline, and the returned y is the last line's baseline.
                    y += font.Height;
                    gfx.DrawString(line, font, XBrushes.Black, new XPoint(x, y));
                    line = word;
                }
                else
                {
                    line = candidate;
                }
            }
            // The last line is always drawn, so empty text still takes one line height.
            y += font.Height;
            gfx.DrawString(line, font, XBrushes.Black, new XPoint(x, y));
            return y;
        }

        private static XFont Font(double size, bool bold)
        {
            // Every font names the DejaVu family that the resolver maps. The Unicode encoding lets
            // letters such as ş and ğ appear in the PDF as written.
            return new XFont(DejaVuFontResolver.Family, size, bold ? XFontStyle.Bold : XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        }

        /// <summary>
        /// Missing properties and null, object or array values give an empty string. Strings are
        /// flattened with OneLine, and numbers or booleans come back as their raw JSON text, so
        /// 12.50 stays 12.50 and true gives true.
        /// </summary>
        private static string Text(JsonElement obj, string name)
        {
            if (!obj.TryGetProperty(name, out JsonElement v))
            {
                return string.Empty;
            }
            switch (v.ValueKind)
            {
                case JsonValueKind.String:
                    return OneLine(v.GetString());
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetRawText();
                default:
                    return string.Empty;
            }
        }

        private static int Int(JsonElement obj, string name)
        {
            double d = Number(obj, name);
            // Values outside the int range give 0. In range, Math.Round uses banker's rounding, so
            // 2.5 gives 2 and 3.5 gives 4.
            return d >= int.MinValue && d <= int.MaxValue ? (int)Math.Round(d) : 0;
        }

        private static float Float(JsonElement obj, string name)
        {
            return (float)Number(obj, name);
        }

        /// <summary>
        /// Accepts a JSON number, or a numeric string read with the invariant culture, so "12.5"
        /// gives 12.5 and "12,5" gives 0. NaN and infinities, which double.TryParse accepts as
        /// text, also fall back to 0.
        /// </summary>
        private static double Number(JsonElement obj, string name)
        {
            double d;
            if (obj.TryGetProperty(name, out JsonElement v))
            {
                if (v.ValueKind == JsonValueKind.Number && v.TryGetDouble(out d) && !double.IsInfinity(d))
                {
                    return d;
                }
                if (v.ValueKind == JsonValueKind.String
                    && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && !double.IsNaN(d) && !double.IsInfinity(d))
                {
                    return d;
                }
            }
            return 0;
        }

        private static string OrDash(string s)
        {
            return string.IsNullOrWhiteSpace(s) ? "-" : s;
        }

        private static string OneLine(string s)
        {
            // Replaces each CR, LF and tab with one space, so "a\r\nb" becomes "a  b" with two
            // spaces. Null gives an empty string.
            return (s ?? string.Empty).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ");
        }

        private static string Now()
        {
            // Uses the server's local time, not UTC, with a four-digit year and 24-hour clock, the
            // same in every culture.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static bool IsSafePdfName(string name)
        {
            // The name must end in .pdf in any case and must not start with a dot, which rules out
            // hidden names and a leading "..".
            if (string.IsNullOrEmpty(name) || !name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) || name.StartsWith(".", StringComparison.Ordinal))
            {
                return false;
            }
            // Only ASCII letters, digits, '-', '_' and '.' pass. Because no '/' or '\' is allowed,
            // a name such as sub/x.pdf cannot point outside the PDF folder.
            foreach (char c in name)
            {
                if (!(char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_' || c == '.'))
                {
                    return false;
                }
            }
            return true;
        }

        // PdfSharpCore allows the font resolver to be set only before its first use.
        private static void UseDejaVuFonts()
        {
            lock (fontLock)
            {
                // The type check means a second Create in the same process leaves the already
                // installed resolver in place.
                if (!(GlobalFontSettings.FontResolver is DejaVuFontResolver))
                {
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
                }
            }
        }
    }

    /// <summary>
    /// Resolves every family to DejaVu Sans (regular or bold) from the system font folder, which
    /// covers the Turkish letters.
    /// </summary>
    public sealed class DejaVuFontResolver : IFontResolver
    {
        public const string Family = "DejaVu Sans";
        /// <summary>
        /// This is a fixed system path. If the files are absent, GetFont throws when the first PDF
        /// is drawn, not at startup.
        /// </summary>
        public const string FontFolder = "/usr/share/fonts/truetype/dejavu";

        /// <summary>
        /// Font bytes keyed by face name, read from disk once per resolver and then reused.
        /// </summary>
        private readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        public string DefaultFontName
        {
            get { return Family; }
        }

        /// <summary>
        /// The family name and the italic flag are ignored. Every request maps to one of the two
        /// face names, chosen by weight.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
        }

        public byte[] GetFont(string faceName)
        {
            // Locked because concurrent PDF requests may ask for fonts at once, and Dictionary
            // does not support concurrent writes.
            lock (cache)
            {
                byte[] bytes;
                if (!cache.TryGetValue(faceName, out bytes))
                {
                    // Any face name other than the bold one loads the regular file.
                    string file = faceName == "DejaVuSans-Bold" ? "DejaVuSans-Bold.ttf" : "DejaVuSans.ttf";
                    bytes = File.ReadAllBytes(Path.Combine(FontFolder, file));
                    cache[faceName] = bytes;
                }
                return bytes;
            }
        }
    }
}
