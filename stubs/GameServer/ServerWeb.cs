// Stand-in for the game's web server: the pages and lists the client reads over HTTP from the
// addresses of its text rows 99001-99021 (%WEB% is ServerIP:WebPort of the settings). It answers the
// notice, community, terms and package pages the web view shows, the event page list
// (WebViewManager), the chat notice (ChattingManager), the push settings (NetworkManager) and the
// hero reviews (HeroReview: best, load, insert, recommend, delete), kept in memory per hero.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class ServerWeb
{
    // The stand-in's amounts: best reviews shown, reviews a page, its event pages and chat notice.
    const int BestCount = 3;
    const int PageSize = 10;
    static readonly int[] EventPages = { 1 };
    const string ChatNotice = "Welcome to the chat, commander. Be kind to the other players.";

    static readonly Dictionary<string, string> Pages = new Dictionary<string, string> {
        { "/notice.html", "Notice" },
        { "/cafe.html", "Community" },
        { "/contact.html", "Contact" },
        { "/privacy.html", "Privacy policy" },
        { "/terms.html", "Terms of service" },
        { "/event/1.html", "Event" },
        { "/package/breaklimit.html", "Limit break package" },
        { "/package/chuseok.html", "Harvest festival package" },
        { "/package/bestandalmost.html", "Best value package" },
        { "/package/herotower.html", "Hero Tower package" },
        { "/package/christmas.html", "Christmas package" },
    };

    class Review
    {
        public long Id;
        public long UserIndex;
        public string Nick;
        public int Level;
        public string Text;
        public int Star;
        public string Time;
        public readonly HashSet<long> Likers = new HashSet<long>();
    }

    HttpListener mListener;
    readonly Dictionary<int, List<Review>> mReviews = new Dictionary<int, List<Review>>();  // by hero group
    long mNextReviewId = 1;

    public string Host { get; private set; }
    public int Port { get; private set; }

    readonly int mAskedPort;

    public ServerWeb(string host, int port)
    {
        Host = host;
        mAskedPort = port;
        Port = port > 0 ? port : FreePort(host);
    }

    static int FreePort(string host)
    {
        TcpListener probe = new TcpListener(IPAddress.Parse(host), 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Listens on the asked port; a port of 0 is one the listener gets: a probed port taken by
    /// another listener before this one binds it is probed anew.
    /// </summary>
    public void Start()
    {
        for (int tries = 1; ; tries++)
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add(string.Format("http://{0}:{1}/", Host, Port));
            try
            {
                mListener.Start();
                break;
            }
            catch (HttpListenerException) when (mAskedPort == 0 && tries < 10)
            {
                Port = FreePort(Host);
            }
        }
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        mListener.Close();
    }

    void Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = mListener.GetContext(); }
            catch (Exception) { return; }   // stopped
            try { Answer(context); }
            catch (Exception e) { Console.WriteLine("[Web] {0}", e); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        System.Collections.Specialized.NameValueCollection q = context.Request.QueryString;
        Console.WriteLine("[Web] {0} {1}", context.Request.HttpMethod, context.Request.Url.PathAndQuery);

        string title;
        JsonObject json = null;
        if (Pages.TryGetValue(path, out title))
        {
            Write(context, 200, "text/html", string.Format("<html><head><title>{0}</title></head><body><h1>{0}</h1></body></html>", title));
            return;
        }
        else if (path == "/event_list.php")
            json = new JsonObject { ["result"] = new JsonArray(EventPages.Select(i => (JsonNode)new JsonObject {
                ["index"] = i, ["url"] = string.Format("http://{0}:{1}/event/{2}.html", Host, Port, i) }).ToArray()) };
        else if (path == "/chat_notice.php")
            json = new JsonObject { ["msg"] = new JsonArray(ChatNotice) };
        else if (path == "/push_info.php")
            json = new JsonObject { ["message"] = "saved" };
        else if (path.StartsWith("/ext/hero_review/"))
            json = HeroReview(path.Substring("/ext/hero_review/".Length), q);

        if (json == null)
            Write(context, 404, "text/plain", "not found");
        else
            Write(context, 200, "application/json", json.ToJsonString(GameServer.Json));
    }

    static void Write(HttpListenerContext context, int status, string type, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = type + "; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    /// <summary>
    /// The reviews of one hero (cn), for the user ui. A list runs in the order the book shows it:
    /// the best (the most recommended, at least once), the user's own, then the others newest first.
    /// </summary>
    JsonObject HeroReview(string page, System.Collections.Specialized.NameValueCollection q)
    {
        long ui = long.Parse(q["ui"]);
        int cn = int.Parse(q["cn"]);
        List<Review> reviews;
        if (!mReviews.TryGetValue(cn, out reviews))
            mReviews[cn] = reviews = new List<Review>();

        List<Review> best = reviews.Where(r => r.Likers.Count > 0).OrderByDescending(r => r.Likers.Count).ThenByDescending(r => r.Id).Take(BestCount).ToList();
        Review mine = reviews.FirstOrDefault(r => r.UserIndex == ui);
        List<Review> order = best.Concat(reviews.Where(r => r == mine && !best.Contains(r)))
            .Concat(reviews.Where(r => r != mine && !best.Contains(r)).OrderByDescending(r => r.Id)).ToList();

        JsonObject res = new JsonObject { ["error"] = 0 };
        switch (page)
        {
        case "get_best_hero_review.php":
            res["tl"] = ReviewList(order.Take(best.Count + (mine != null ? 1 : 0)), best, ui);
            break;
        case "get_hero_review.php":
            long nl = long.Parse(q["nl"]);
            int from = nl == 0 ? 0 : order.FindIndex(r => r.Id == nl) + 1;
            res["tl"] = ReviewList(order.Skip(from).Take(PageSize), best, ui);
            res["cl"] = from + PageSize >= order.Count;
            break;
        case "insert_hero_review.php":
            if (mine == null)
                reviews.Add(mine = new Review { Id = mNextReviewId++, UserIndex = ui });
            mine.Nick = q["un"];
            mine.Level = int.Parse(q["ul"]);
            mine.Text = q["tx"];
            mine.Star = int.Parse(q["star"]);
            mine.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            res["id"] = mine.Id;
            res["wt"] = mine.Time;
            break;
        case "recommend_hero_review.php":
            Review liked = reviews.FirstOrDefault(r => r.Id == long.Parse(q["id"]));
            if (liked != null && liked.UserIndex != ui)
                liked.Likers.Add(ui);
            res["rc"] = liked != null ? liked.Likers.Count : 0;
            break;
        case "delete_hero_review.php":
            bool deleted = reviews.RemoveAll(r => r.Id == long.Parse(q["id"]) && r.UserIndex == ui) > 0;
            res["dr"] = deleted;
            break;
        default:
            return null;
        }
        res["as"] = reviews.Count > 0 ? reviews.Average(r => r.Star) : 0.0;
        return res;
    }

    static JsonArray ReviewList(IEnumerable<Review> reviews, List<Review> best, long ui)
    {
        return new JsonArray(reviews.Select(r => (JsonNode)new JsonObject {
            ["id"] = r.Id, ["ui"] = r.UserIndex, ["un"] = r.Nick, ["ul"] = r.Level,
            ["tx"] = Uri.EscapeDataString(r.Text), ["rc"] = r.Likers.Count, ["ar"] = r.Likers.Contains(ui),
            ["wt"] = r.Time, ["b"] = best.Contains(r),
        }).ToArray());
    }
}
