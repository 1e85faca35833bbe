// Stand-in replacement for the app's HTTP server: the APIs that HttpHelper.Post and UploadPic call,
// on state loaded from a data file and kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

namespace StubServer
{
    public class AppServer
    {
        public static readonly string UploadDir = Path.Combine(Path.GetTempPath(), "CoreSDK-uploads");
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        delegate string Api(NameValueCollection f, JsonData r);

        public JsonData Data;
        HttpListener m_Listener;
        Dictionary<string, string> m_Codes = new Dictionary<string, string>();
        Dictionary<string, Api> m_Apis;

        public AppServer(string dataFile = "stubs/Server/data.json")
        {
            if (!File.Exists(dataFile))
            {
                dataFile = Path.Combine(AppContext.BaseDirectory, Path.GetFileName(dataFile));
            }
            Console.WriteLine("data: " + Path.GetFullPath(dataFile));
            Data = JsonMapper.ToObject(File.ReadAllText(dataFile));
            m_Apis = new Dictionary<string, Api>
            {
                { "version/getVersion.do", GetVersion },
                { "customer/handleVerifCode.do", SendCode },
                { "customer/registration.do", Register },
                { "customer/login.do", Login },
                { "customer/score.do", Score },
                { "creditModel/userAuthinfo.do", UserAuthinfo },
                { "servlet/picSubmit", PicSubmit },
                { "order/orderList.do", OrderList },
                { "bill/list.do", BillList },
                { "order/getStagingRate.do", GetStagingRate },
                { "order/orderStage.do", OrderStage },
                { "order/orderCancellation.do", OrderCancel },
                { "order/returnGood.do", ReturnGood },
                { "bill/payment.do", Payment },
                { "bill/externalPayment.do", ExternalPayment },
                { "customer/changeInfo.do", ChangeInfo },
                { "customer/retrievePassword.do", RetrievePassword },
                { "customer/applyAgent.do", ApplyAgent },
            };
        }

        public string Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(url);
            m_Listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return url;
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        public string LastCode(string phone)
        {
            lock (Data)
            {
                string code;
                return m_Codes.TryGetValue(phone, out code) ? code : null;
            }
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(ctx);
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            MemoryStream body = new MemoryStream();
            req.InputStream.CopyTo(body);
            string api = req.Url.AbsolutePath.TrimStart('/');
            string type = req.ContentType ?? string.Empty;
            NameValueCollection f;
            if (type.StartsWith("multipart/form-data"))
            {
                f = ParseMultipart(Encoding.Latin1.GetString(body.ToArray()), type.Substring(type.IndexOf("boundary=") + 9));
                f["userId"] = req.Headers["userId"];
                f["type"] = req.Headers["type"];
                Console.WriteLine("{0} /{1} userId={2} type={3} fname={4} ({5} bytes)", req.HttpMethod, api, f["userId"], f["type"], f["fname"], body.Length);
            }
            else
            {
                string text = Encoding.UTF8.GetString(body.ToArray());
                Console.WriteLine("{0} /{1} {2}", req.HttpMethod, api, HttpUtility.UrlDecode(text));
                f = HttpUtility.ParseQueryString(text);
            }

            JsonData r = new JsonData();
            r["resultCode"] = "0";
            string error;
            lock (Data)
            {
                Api handler;
                try
                {
                    error = m_Apis.TryGetValue(api, out handler) ? handler(f, r) : "未知接口 " + api;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            if (error != null)
            {
                r = new JsonData();
                r["resultCode"] = "1";
                r["resultMessage"] = error;
            }
            byte[] reply = Encoding.UTF8.GetBytes(JsonMapper.ToJson(r));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        // Parts of HttpHelper's multipart body; values stay Latin-1 strings so file bytes survive.
        static NameValueCollection ParseMultipart(string body, string boundary)
        {
            NameValueCollection f = new NameValueCollection();
            foreach (string part in body.Split("--" + boundary))
            {
                int head = part.IndexOf("\r\n\r\n");
                int name = part.IndexOf("name=\"") + 6;
                if (head < 0 || name < 6 || name > head)
                {
                    continue;
                }
                string value = part.Substring(head + 4);
                value = value.EndsWith("\r\n\n") ? value[..^3] : value.EndsWith("\r\n") ? value[..^2] : value;
                f[part.Substring(name, part.IndexOf('"', name) - name)] = value;
            }
            return f;
        }

        #region state helpers

        List<JsonData> Where(string list, string key, string value)
        {
            List<JsonData> found = new List<JsonData>();
            foreach (JsonData item in Data[list])
            {
                if (item[key].ToString() == value)
                {
                    found.Add(item);
                }
            }
            return found;
        }

        JsonData Find(string list, string key, string value)
        {
            return Where(list, key, value).FirstOrDefault();
        }

        int NextId(string list, string key)
        {
            int max = 0;
            foreach (JsonData item in Data[list])
            {
                max = Math.Max(max, (int)item[key]);
            }
            return max + 1;
        }

        static double Num(JsonData j)
        {
            return j.IsDouble ? (double)j : (int)j;
        }

        static JsonData NewArray()
        {
            JsonData a = new JsonData();
            a.SetJsonType(JsonType.Array);
            return a;
        }

        static JsonData Page(List<JsonData> items, NameValueCollection f)
        {
            int size = int.Parse(f["pageSize"]);
            JsonData a = NewArray();
            foreach (JsonData item in items.Skip(int.Parse(f["page"]) * size).Take(size))
            {
                a.Add(item);
            }
            return a;
        }

        bool CodeOk(string phone, string code)
        {
            string last;
            return phone != null && m_Codes.TryGetValue(phone, out last) && last == code;
        }

        List<JsonData> Bills(string userId)
        {
            List<JsonData> bills = new List<JsonData>();
            foreach (JsonData o in Where("orders", "ownerUserid", userId))
            {
                bills.AddRange(Where("bills", "orderId", o["id"].ToString()));
            }
            return bills;
        }

        // creditSum less the base amounts of the user's unpaid (1) and overdue (3) bills.
        double UseSum(JsonData u)
        {
            double sum = Num(u["creditSum"]);
            foreach (JsonData b in Bills(u["userId"].ToString()))
            {
                if ((int)b["billStatus"] == 1 || (int)b["billStatus"] == 3)
                {
                    sum -= Num(b["baseAmount"]);
                }
            }
            return Math.Round(sum, 2);
        }

        #endregion

        #region APIs: each returns null on success (reply filled in r) or the refusal message

        string GetVersion(NameValueCollection f, JsonData r)
        {
            r["version"] = (string)Data["version"];
            return null;
        }

        string SendCode(NameValueCollection f, JsonData r)
        {
            string phone = f["userPhone"];
            if (string.IsNullOrEmpty(phone))
            {
                return "手机号不能为空";
            }
            string code = Random.Shared.Next(1000000).ToString("D6");
            m_Codes[phone] = code;
            Console.WriteLine("SMS to {0}: 验证码 {1}", phone, code);
            r["customerID"] = code;
            return null;
        }

        string Register(NameValueCollection f, JsonData r)
        {
            if (!CodeOk(f["loginName"], f["SMSCode"]))
            {
                return "短信验证码错误";
            }
            if (Find("users", "loginName", f["loginName"]) != null)
            {
                return "该手机号已注册";
            }
            JsonData referrer = Find("users", "recomCode", f["recomCode"]);
            if (referrer == null)
            {
                return "推荐人不存在";
            }
            JsonData u = new JsonData();
            u["userId"] = NextId("users", "userId");
            u["loginName"] = f["loginName"];
            u["passWord"] = f["passWord"];
            u["realName"] = f["realName"];
            u["cardId"] = f["cardId"];
            u["relationType"] = int.Parse(f["relationType"]);
            u["recomCode"] = f["loginName"];
            u["recomUser"] = (string)referrer["recomCode"];
            u["recomNum"] = 0;
            u["userType"] = 1;
            u["creditSum"] = Num(Data["newUserCredit"]);
            u["userToken"] = string.Empty;
            referrer["recomNum"] = (int)referrer["recomNum"] + 1;
            Data["users"].Add(u);
            return null;
        }

        string Login(NameValueCollection f, JsonData r)
        {
            JsonData u = Find("users", "loginName", f["loginName"]);
            if (u == null || !string.Equals((string)u["passWord"], f["passWord"], StringComparison.OrdinalIgnoreCase))
            {
                return "用户名或密码错误";
            }
            u["userToken"] = Guid.NewGuid().ToString("N");
            JsonData c = new JsonData();
            foreach (string key in new[] { "userId", "userToken", "loginName", "realName", "cardId", "recomCode", "recomUser", "recomNum", "userType", "creditSum" })
            {
                c[key] = u[key];
            }
            c["useSum"] = UseSum(u);
            r["customer"] = c;
            return null;
        }

        string Score(NameValueCollection f, JsonData r)
        {
            JsonData u = Find("users", "userId", f["userID"]);
            if (u == null)
            {
                return "用户不存在";
            }
            r["creditSum"] = Num(u["creditSum"]);
            r["useSum"] = UseSum(u);
            JsonData list = NewArray();
            foreach (JsonData a in Where("authInfos", "userId", f["userID"]))
            {
                JsonData item = new JsonData();
                item["type"] = (int)a["type"];
                item["verifyStatus"] = (int)a["verifyStatus"];
                item["submitTime"] = (string)a["submitTime"];
                list.Add(item);
            }
            r["authInfoList"] = list;
            return null;
        }

        string UserAuthinfo(NameValueCollection f, JsonData r)
        {
            if (Find("users", "userId", f["userId"]) == null)
            {
                return "用户不存在";
            }
            JsonData a = new JsonData();
            foreach (string key in f.AllKeys)
            {
                a[key] = f[key];
            }
            a["userId"] = int.Parse(f["userId"]);
            a["type"] = int.Parse(f["type"]);
            a["verifyStatus"] = 0;
            a["submitTime"] = DateTime.Now.ToString(TimeFormat);
            JsonData list = Data["authInfos"];
            int i = 0;
            while (i < list.Count && !(list[i]["userId"].ToString() == f["userId"] && list[i]["type"].ToString() == a["type"].ToString()))
            {
                i++;
            }
            if (i < list.Count)
            {
                list[i] = a;
            }
            else
            {
                list.Add(a);
            }
            return null;
        }

        string PicSubmit(NameValueCollection f, JsonData r)
        {
            if (Find("users", "userId", f["userId"]) == null)
            {
                return "用户不存在";
            }
            string name = Path.GetFileName(f["fname"] ?? string.Empty);
            if (name.Length == 0 || f["Filedata"] == null)
            {
                return "没有收到图片";
            }
            Directory.CreateDirectory(UploadDir);
            File.WriteAllBytes(Path.Combine(UploadDir, name), Encoding.Latin1.GetBytes(f["Filedata"]));
            r["fileName"] = name;
            return null;
        }

        string OrderList(NameValueCollection f, JsonData r)
        {
            r["orderList"] = Page(Where("orders", "ownerUserid", f["ownerUserid"]), f);
            return null;
        }

        string BillList(NameValueCollection f, JsonData r)
        {
            r["billList"] = Page(Bills(f["ownerUserid"]), f);
            return null;
        }

        string GetStagingRate(NameValueCollection f, JsonData r)
        {
            JsonData o = Find("orders", "id", f["id"]);
            if (o == null)
            {
                return "订单不存在";
            }
            JsonData list = NewArray();
            foreach (JsonData s in Data["stageRates"])
            {
                JsonData item = new JsonData();
                item["billNo"] = (int)s["stageNum"];
                item["baseAmount"] = Num(o["useLimit"]);
                item["chargeAmount"] = Math.Round(Num(o["useLimit"]) * Num(s["rate"]), 2);
                list.Add(item);
            }
            r["orderInfo"] = new JsonData();
            r["orderInfo"]["billStageList"] = list;
            return null;
        }

        string OrderStage(NameValueCollection f, JsonData r)
        {
            JsonData o = Find("orders", "id", f["id"]);
            if (o == null || (int)o["orderStatus"] != 1)
            {
                return "订单不是待分期状态";
            }
            JsonData rate = Find("stageRates", "stageNum", f["stageNum"]);
            if (rate == null)
            {
                return "没有该分期数";
            }
            JsonData owner = Find("users", "userId", o["ownerUserid"].ToString());
            if (!CodeOk((string)owner["loginName"], f["SMSCode"]))
            {
                return "短信验证码错误";
            }
            o["orderStatus"] = 2;
            int n = (int)rate["stageNum"];
            double baseAmount = Math.Round(Num(o["useLimit"]) / n, 2);
            double charge = Math.Round(Num(o["useLimit"]) * Num(rate["rate"]) / n, 2);
            for (int i = 1; i <= n; i++)
            {
                JsonData b = new JsonData();
                b["id"] = NextId("bills", "id");
                b["orderId"] = (int)o["id"];
                b["billNo"] = string.Format("ZD{0:D4}-{1}", (int)o["id"], i);
                b["billName"] = string.Format("{0} {1}/{2}", o["orderName"], i, n);
                b["baseAmount"] = baseAmount;
                b["overdueFine"] = 0.0;
                b["chargeAmount"] = charge;
                b["stageAmount"] = Math.Round(baseAmount + charge, 2);
                b["billStatus"] = 1;
                b["overdueDay"] = 0;
                b["latestRepay"] = DateTime.Today.AddMonths(i).ToString(TimeFormat);
                Data["bills"].Add(b);
            }
            return null;
        }

        // Moves an order from one status to the next, refusing any other.
        string MoveOrder(NameValueCollection f, int from, int to, string refusal)
        {
            JsonData o = Find("orders", "id", f["id"]);
            if (o == null || (int)o["orderStatus"] != from)
            {
                return refusal;
            }
            o["orderStatus"] = to;
            return null;
        }

        string OrderCancel(NameValueCollection f, JsonData r)
        {
            return MoveOrder(f, 1, 0, "只有待分期的订单可以取消");
        }

        string ReturnGood(NameValueCollection f, JsonData r)
        {
            return MoveOrder(f, 2, 3, "只有已分期的订单可以退货");
        }

        static bool Payable(JsonData b)
        {
            return b != null && ((int)b["billStatus"] == 1 || (int)b["billStatus"] == 3);
        }

        string Payment(NameValueCollection f, JsonData r)
        {
            JsonData b = Find("bills", "id", f["billId"]);
            if (b == null)
            {
                return "账单不存在";
            }
            if (f["payResult"] == "1")
            {
                if (!Payable(b))
                {
                    return "账单不是待还款状态";
                }
                b["billStatus"] = 2;
            }
            return null;
        }

        string ExternalPayment(NameValueCollection f, JsonData r)
        {
            JsonData b = Find("bills", "billNo", f["billNo"]);
            if (!Payable(b))
            {
                return "账单不是待还款状态";
            }
            b["billStatus"] = 6;
            b["externalPayName"] = f["externalPayName"];
            b["externalBankName"] = f["externalBankName"];
            return null;
        }

        string ChangeInfo(NameValueCollection f, JsonData r)
        {
            JsonData u = Find("users", "loginName", f["loginName"]);
            if (u == null || !string.Equals((string)u["passWord"], f["oldPassword"], StringComparison.OrdinalIgnoreCase))
            {
                return "旧密码错误";
            }
            u["passWord"] = f["passWord"];
            return null;
        }

        string RetrievePassword(NameValueCollection f, JsonData r)
        {
            JsonData u = Find("users", "loginName", f["loginName"]);
            if (u == null)
            {
                return "用户不存在";
            }
            if (!CodeOk(f["loginName"], f["SMSCode"]))
            {
                return "短信验证码错误";
            }
            if ((string)u["cardId"] != f["cardId"])
            {
                return "身份证号码不符";
            }
            u["passWord"] = f["passWord"];
            return null;
        }

        string ApplyAgent(NameValueCollection f, JsonData r)
        {
            JsonData u = Find("users", "userId", f["userId"]);
            if (u == null || (int)u["userType"] != 1)
            {
                return "只有普通会员可以申请";
            }
            if ((int)u["recomNum"] < 5)
            {
                return "推荐人数不足5人";
            }
            u["userType"] = 2;
            return null;
        }

        #endregion
    }
}
