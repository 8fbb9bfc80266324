// Replacement shop server: a small working stand-in for the shop server that the order desk talks to,
// which cannot be had here. It serves the requests that MyDBNet sends (POST BASE/app/<file>.php) from
// one XML data file, its database: read for each request, written back after a change. Replies are
// UTF-8 XML in the shapes that MyDBNet.ParseXML reads; a failure is <result>fail</result> with a
// <result_text>. A GET of /thumb/... answers a blank placeholder PNG.
// Usage: dotnet run --project stubs/ShopServer -- PORT DATAFILE   (listens on 127.0.0.1 only)
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

string dataFile = args[1];
byte[] thumb = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "thumb.png"));
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
listener.Start();
Console.WriteLine($"shop server on 127.0.0.1:{args[0]}, data {dataFile}");

while (true)
{
    HttpListenerContext ctx = listener.GetContext();
    try
    {
        string path = ctx.Request.Url.AbsolutePath;
        if (path.StartsWith("/thumb/"))
        {
            Reply(ctx, "image/png", thumb);
            continue;
        }
        NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
        string Arg(string name) => ctx.Request.QueryString[name] ?? form[name];
        XDocument db = XDocument.Load(dataFile);
        XElement reply = Serve(db, path.Substring(path.LastIndexOf('/') + 1), Arg, $"http://{ctx.Request.Url.Authority}/");
        Console.WriteLine($"{path} -> {reply.Descendants("result").FirstOrDefault()?.Value}");
        Reply(ctx, "text/xml; charset=utf-8", new UTF8Encoding(false).GetBytes(reply.ToString()));
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        ctx.Response.StatusCode = 500;
        ctx.Response.Close();
    }
}

void Save(XDocument db) => db.Save(dataFile);

static void Reply(HttpListenerContext ctx, string type, byte[] body)
{
    ctx.Response.ContentType = type;
    ctx.Response.OutputStream.Write(body);
    ctx.Response.Close();
}

static XElement Fail(string text, bool inInfo = false)
{
    var result = new object[] { new XElement("result", "fail"), new XElement("result_text", text) };
    return new XElement("root", inInfo ? new XElement("info", result) : result);
}

static XElement Ok(params object[] content) => new XElement("root", new XElement("result", "ok"), content);

static string Field(XElement e, string name) => (string)e.Attribute(name) ?? string.Empty;

// A row's fields as elements: every attribute of the order (or goods, or option).
static IEnumerable<XElement> Fields(XElement e) => e.Attributes().Select(a => new XElement(a.Name, a.Value));

XElement Serve(XDocument db, string file, Func<string, string> arg, string baseUrl)
{
    XElement root = db.Root;
    XElement Member(string key, string value) => root.Element("members").Elements("member").FirstOrDefault(m => Field(m, key) == value);

    if (file == "cmk006_login.php" || file == "cmk007_logout.php")
    {
        XElement m = Member("mb_id", arg("mb_id") ?? string.Empty);
        if (m == null || Field(m, "mb_pass") != arg("mb_pass"))
            return Fail("아이디 또는 비밀번호가 일치하지 않습니다.");
        XElement tokens = root.Element("tokens");
        if (file == "cmk007_logout.php")
        {
            tokens.Elements("token").Where(t => Field(t, "mb_idx") == Field(m, "mb_idx")).Remove();
            Save(db);
            return Ok();
        }
        var token = new XElement("token", new XAttribute("mb_idx", Field(m, "mb_idx")),
            new XAttribute("AccessID", Guid.NewGuid().ToString("N")), new XAttribute("AccessToken", Guid.NewGuid().ToString("N")));
        tokens.Add(token);
        Save(db);
        return Ok(new XElement("AccessID", Field(token, "AccessID")), new XElement("AccessToken", Field(token, "AccessToken")));
    }

    XElement live = root.Element("tokens").Elements("token").FirstOrDefault(t => Field(t, "AccessID") == arg("AccessID") && Field(t, "AccessToken") == arg("AccessToken"));
    XElement member = live == null ? null : Member("mb_idx", Field(live, "mb_idx"));
    bool inInfo = file == "cmk041_order_list.php" || file == "cmk042_order_view.php";
    if (member == null)
        return Fail("로그인 정보가 만료되었습니다. 다시 로그인해주세요.", inInfo);
    var shops = root.Element("shops").Elements("shop").Where(s => Field(s, "mb_idx") == Field(member, "mb_idx")).ToList();
    XElement Shop(string spIdx) => shops.FirstOrDefault(s => Field(s, "sp_idx") == spIdx);
    XElement Order() => Shop(arg("sp_idx")) == null ? null
        : root.Element("orders").Elements("order").FirstOrDefault(o => Field(o, "od_idx") == arg("od_idx") && Field(o, "sp_idx") == arg("sp_idx"));

    switch (file)
    {
        case "cmk006_login_check.php":
            return Ok(new[] { "mb_idx", "mb_id", "mb_nick", "mb_level" }.Select(n => new XElement(n, Field(member, n))));

        case "cmk023_shop_list.php":
            return Ok(new XElement("list", shops.Select(s => new XElement("data", Fields(s).Where(f => f.Name != "mb_idx")))));

        case "cmk041_order_list.php":
        {
            string spIdx = arg("sp_idx"), sDay = arg("s_day"), eDay = arg("e_day"), status = arg("od_status");
            if (!string.IsNullOrEmpty(spIdx) && Shop(spIdx) == null)
                return Fail("업소 정보가 없습니다.", true);
            var orders = root.Element("orders").Elements("order")
                .Where(o => Shop(Field(o, "sp_idx")) != null && (string.IsNullOrEmpty(spIdx) || Field(o, "sp_idx") == spIdx))
                .Where(o => string.IsNullOrEmpty(sDay) || string.CompareOrdinal(Field(o, "od_regdate"), 0, sDay, 0, 10) >= 0)
                .Where(o => string.IsNullOrEmpty(eDay) || string.CompareOrdinal(Field(o, "od_regdate"), 0, eDay, 0, 10) <= 0)
                .Where(o => string.IsNullOrEmpty(status) || Field(o, "od_status") == status)
                .OrderByDescending(o => Field(o, "od_regdate"), StringComparer.Ordinal).ToList();
            return new XElement("root", new XElement("info", new XElement("result", "ok"),
                new XElement("order_count", orders.Count),
                new XElement("order_amount", orders.Sum(o => long.Parse(Field(o, "od_total_amount")))),
                new XElement("list", orders.Select(o => new XElement("data", Fields(o), new XElement("sp_name", Field(Shop(Field(o, "sp_idx")), "sp_name")))))));
        }

        case "cmk042_order_view.php":
        {
            XElement o = Order();
            if (o == null)
                return Fail("주문 정보가 없습니다.", true);
            return new XElement("root", new XElement("info", new XElement("result", "ok"), new XElement("data", Fields(o)),
                new XElement("data_sub", o.Elements("goods").Select(g => new XElement("data",
                    Fields(g).Select(f => f.Name == "sm_img_thumb" ? new XElement(f.Name, baseUrl + f.Value) : f),
                    new XElement("option", g.Elements("option").Select(op => new XElement("data", Fields(op)))))))));
        }

        case "cmk043_order_ok.php":
        case "cmk045_order_cancel.php":
        {
            XElement o = Order();
            bool accept = file == "cmk043_order_ok.php";
            string[] allowed = accept ? new[] { "1", "2" } : new[] { "1", "2", "3" };
            if (o == null)
                return Fail("주문 정보가 없습니다.");
            if (!allowed.Contains(Field(o, "od_status")))
                return Fail(accept ? "접수할 수 없는 주문입니다." : "취소할 수 없는 주문입니다.");
            o.SetAttributeValue("od_status", accept ? "3" : "5");
            if (accept)
                o.SetAttributeValue("od_delivery_time", arg("od_delivery_time"));
            else
                o.SetAttributeValue("od_cancel_type", arg("od_cancel_type"));
            Save(db);
            return Ok();
        }
    }
    return Fail("알 수 없는 요청입니다.");
}
