/*
 * Unit tests for the parameter containers and their helpers, plus UserInfo, Debuger, Util and
 * HttpHelper.GetUrlApi. CParamSet stores typed values by key: reads convert between types, writes
 * must match the stored type, and callbacks fire only on real changes, including after the set
 * grows or while a callback unregisters itself. CParamList, the IParam object pool, CSparseArray,
 * JsonParam and StringPairList are each checked through add, change, remove and copy. Value reads
 * whichever accessor matches a param's type, so results from different containers can be compared
 * as plain objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

public class ParamTests
{
    /// <summary>
    /// Int, Int64, Float and String use their own accessors; every other type, Object included,
    /// falls through to ObjectVal.
    /// </summary>
    static object Value(IParam p) => p.ParamType switch
    {
        eParamType.Int => p.IntVal,
        eParamType.Int64 => p.Int64Val,
        eParamType.Float => p.FloatVal,
        eParamType.String => p.StringVal,
        _ => p.ObjectVal,
    };

    /// <summary>
    /// ToDictionary throws on a repeated name, so this also proves the names are unique.
    /// </summary>
    static Dictionary<string, eParamType> Types(IParamSet set) => set.ToDictionary(e => e.Name, e => e.Param.ParamType);

    [Fact]
    public void ParamSetConvertsOnGetRefusesOtherTypesAndTellsChanges()
    {
        CParamSet set = new CParamSet();
        Assert.True(set.RegisterInt("i", 3));
        set.RegisterFloat("f", 1.5f);
        set.RegisterString("s", "a");
        // Registering an existing key with another type is refused, and "i" stays an Int holding
        // 3.
        Assert.False(set.RegisterString("i", "x"));
        // Reads convert: Int 3 reads as 3f and "3"; the float's string uses float.ToString under
        // the current culture.
        Assert.Equal(3f, set.GetFloat("i"));
        Assert.Equal("3", set.GetString("i"));
        Assert.Equal(1.5f.ToString(), set.GetString("f"));
        // Writes must match the stored type: Int into a Float key, String into an Int key and any
        // write to an unknown key all return false and change nothing.
        Assert.False(set.SetInt("f", 2));
        Assert.False(set.SetString("i", "x"));
        Assert.False(set.SetInt("none", 1));
        Assert.Equal(1.5f, set.GetFloat("f"));
        Assert.Equal(3, set.GetInt("i"));

        List<string> calls = new List<string>();
        OnPropertyChanged cb = (key, old, now) => calls.Add(key + " " + Value(old) + ">" + Value(now));
        Assert.True(set.RegisterCallBack("i", cb));
        // A second registration of the same delegate on a key is refused.
        Assert.False(set.RegisterCallBack("i", cb));
        set.RegisterCallBack("s", cb);
        // Setting the value already stored fires nothing, so only 3>4, 4>6 from IncInt and a>b are
        // recorded.
        set.SetInt("i", 3);
        set.SetInt("i", 4);
        set.IncInt("i", 2);
        set.SetString("s", "a");
        set.SetString("s", "b");
        Assert.True(set.UnRegisterCallBack("i", cb));
        // With no callback left, the set still stores 7 but records nothing.
        set.SetInt("i", 7);
        Assert.Equal(new[] { "i 3>4", "i 4>6", "s a>b" }, calls);
        Assert.Equal(7, set.GetInt("i"));
    }

    [Fact]
    public void ParamSetGrowsPastEightKeysAndListsEveryValue()
    {
        CParamSet set = new CParamSet();
        set.RegisterInt64("l", 1L << 40);
        set.RegisterFloat("f", 2.5f);
        set.RegisterString("s", "x");
        List<(string, object)> expected = new List<(string, object)> { ("l", 1L << 40), ("f", 2.5f), ("s", "x") };
        // The stored object is the expected list itself, so the comparison below matches it by
        // reference.
        set.RegisterObject("o", expected);
        expected.Add(("o", expected));
        for (int i = 0; i != 20; ++i)
        {
            set.RegisterInt("i" + i, i);
            expected.Add(("i" + i, i));
        }
        // 4 typed keys plus 20 ints make 24, well past the eight keys in the test's name.
        Assert.Equal(24, set.Count);
        Assert.All(expected, e => Assert.True(set.Contains(e.Item1)));
        Assert.Equal(19, set.GetInt("i19"));
        // Both sides are sorted by name because the set's enumeration order is not fixed by the
        // test.
        Assert.Equal(expected.OrderBy(e => e.Item1), set.Select(e => (e.Name, Value(e.Param))).OrderBy(e => e.Item1));
        CParamList list = new CParamList();
        // QueryAll appends the values in the set's own enumeration order, which the two checks
        // below compare pair by pair.
        set.QueryAll(list);
        Assert.Equal(set.Select(e => e.Param.ParamType), list.Select(p => p.ParamType));
        Assert.Equal(set.Select(e => Value(e.Param)), list.Select(Value));
    }

    [Fact]
    public void CallbacksOutliveTheSetGrowing()
    {
        CParamSet set = new CParamSet();
        set.RegisterInt("i", 1);
        List<string> calls = new List<string>();
        OnPropertyChanged cb = (key, old, now) => calls.Add(key + " " + Value(old) + ">" + Value(now));
        set.RegisterCallBack("i", cb);
        for (int i = 0; i != 20; ++i)
        {
            set.RegisterInt("k" + i, i);
        }
        // Growing the set fires nothing, and the refused re-registration shows the callback was
        // carried over.
        Assert.Empty(calls);
        Assert.False(set.RegisterCallBack("i", cb));
        set.SetInt("i", 2);
        Assert.Equal(new[] { "i 1>2" }, calls);
    }

    /// <summary>
    /// Counts its calls; a.Changed made twice gives equal delegates, since C# delegate equality
    /// compares target and method, so unregistering with a new method group finds the old one.
    /// </summary>
    class Listener
    {
        public int Calls;
        public void Changed(string key, IParam old, IParam now) => ++Calls;
    }

    [Fact]
    public void CallbacksAreTheirObjectsAndMayUnregisterWhileTold()
    {
        CParamSet set = new CParamSet();
        set.RegisterInt("i", 1);
        Listener a = new Listener(), b = new Listener();
        Assert.True(set.RegisterCallBack("i", a.Changed));
        Assert.True(set.RegisterCallBack("i", b.Changed));
        OnPropertyChanged once = null;
        // This callback unregisters itself during notification; the set must finish telling the
        // other callbacks.
        once = (key, old, now) => set.UnRegisterCallBack(key, once);
        set.RegisterCallBack("i", once);
        set.SetInt("i", 2);
        Assert.True(set.UnRegisterCallBack("i", b.Changed));
        set.SetInt("i", 3);
        // a is told of both changes; b and once hear only the first, because b is removed in
        // between and once removes itself.
        Assert.Equal((2, 1), (a.Calls, b.Calls));
    }

    [Fact]
    public void UnRegisterTakesHeadAndChainedNodesOut()
    {
        CParamSet set = new CParamSet();
        // Four keys; as the test's name says, removal must work whether a key's node heads its
        // chain or is linked behind another.
        foreach (string key in new[] { "a", "i", "q", "b" })
        {
            set.RegisterString(key, key);
        }
        Assert.True(set.UnRegister("i"));
        Assert.False(set.UnRegister("i"));
        Assert.True(set.UnRegister("q"));
        Assert.Equal(new[] { "a", "b" }, set.Select(e => e.Name).OrderBy(n => n));
        Assert.Equal("a", set.GetString("a"));
        Assert.True(set.UnRegister("a"));
        Assert.False(set.Contains("a"));
        Assert.Equal(1, set.Count);
    }

    [Fact]
    public void ParamListAddsSetsRemovesAndCopies()
    {
        object o = new object();
        CParamList list = new CParamList();
        list.AddInt(1).AddInt64(2).AddFloat(3.5f).AddString("s").AddObject(o);
        // Index 5 is past the end, so it reads as Invalid.
        Assert.Equal(new[] { eParamType.Int, eParamType.Int64, eParamType.Float, eParamType.String, eParamType.Object, eParamType.Invalid },
            Enumerable.Range(0, 6).Select(list.GetParamType));
        Assert.True(list.SetInt(0, 10));
        // SetInt on the Int64 slot is refused, as is SetString past the end; GetInt(-1) gives 0
        // instead of throwing.
        Assert.False(list.SetInt(1, 10));
        Assert.False(list.SetString(5, "x"));
        Assert.Equal(0, list.GetInt(-1));
        // The clone is independent: setting "t" in it leaves "s" in the list.
        IParamList copy = list.Clone();
        Assert.True(copy.SetString(3, "t"));
        // Removing index 1 drops the Int64 and leaves 4 entries, so index 4 no longer exists.
        Assert.True(list.RemoveAt(1));
        Assert.False(list.RemoveAt(4));
        list.AddParamList(copy);
        Assert.Equal(new object[] { 10, 3.5f, "s", o, 10, 2L, 3.5f, "t", o }, list.Select(Value));
        // Appending a list to itself copies its 5 entries once, giving 10 rather than looping.
        copy.AddParamList(copy);
        Assert.Equal(10, copy.Count);
    }

    [Fact]
    public void DestroyedParamsGoBackToThePoolOnce()
    {
        // Destroying twice returns p to the pool once: NewInt(2) reuses p, while NewInt(3) gets a
        // new object.
        IParam p = new CParamInt();
        p.Destory();
        p.Destory();
        Assert.False(p.IsValid);
        // A reused param is valid again and holds the new value.
        IParam a = IParam.NewInt(2), b = IParam.NewInt(3);
        Assert.Same(p, a);
        Assert.NotSame(p, b);
        Assert.Equal(2, a.IntVal);
        Assert.True(a.IsValid);
        a.Destory();
        Assert.Same(a, IParam.NewInt(4));
        a.Destory();
        // After fresh and then p are recycled, NewInstance hands back fresh; a pool over string
        // gives null.
        CObjectPool pool = new CObjectPool(typeof(CParamInt), 4);
        IRecyclable fresh = pool.NewInstance();
        pool.RecycleInstance(fresh);
        pool.RecycleInstance(p);
        Assert.Same(fresh, pool.NewInstance());
        Assert.Null(new CObjectPool(typeof(string), 1).NewInstance());
    }

    [Fact]
    public void SparseArrayKeepsKeysSortedAndDeletesLazily()
    {
        CSparseArray<string> a = new CSparseArray<string>();
        foreach (int k in new[] { 5, 1, 9, 3 })
        {
            a.Put(k, "v" + k);
        }
        // Putting an existing key replaces its value without adding an entry.
        a.Put(5, "x");
        Assert.Equal(new[] { 1, 3, 5, 9 }, Enumerable.Range(0, a.Count).Select(a.KeyAt));
        Assert.Equal("x", a.Get(5));
        Assert.Null(a.Get(4));
        Assert.Equal("d", a.Get(4, "d"));
        // After a delete, Count and KeyAt skip the removed key: 1, 5, 9 remain, with 5 at index 1.
        a.Delete(3);
        Assert.Null(a.Get(3));
        Assert.Equal(5, a.KeyAt(1));
        Assert.Equal(3, a.Count);
        a.Delete(9);
        // 7 is placed in key order after 9 is deleted, giving 1, 5, 7.
        a.Put(7, "v7");
        Assert.Null(a.Get(9));
        Assert.Equal(new[] { 1, 5, 7 }, Enumerable.Range(0, a.Count).Select(a.KeyAt));
        for (int k = 10; k != 30; ++k)
        {
            a.Append(k, "v" + k);
        }
        // Append with a key smaller than every other one still lands at index 0; 3 + 20 + 1 makes
        // 24.
        a.Append(0, "v0");
        Assert.Equal(24, a.Count);
        Assert.Equal(0, a.KeyAt(0));
        Assert.Equal("v29", a.Get(29));
        Assert.Equal(a.IndexOfKey(7), a.IndexOfValue(a.Get(7)));
        // IndexOfValue compares references, so an equal but separate string is not found.
        Assert.Equal(-1, a.IndexOfValue(new string("v7".ToCharArray())));
        // Removing index 0 drops key 0, so index 0 now holds key 1, which SetValueAt changes.
        a.RemoveAt(0);
        a.SetValueAt(0, "y");
        Assert.Equal("y", a.Get(1));
        a.Clear();
        Assert.Equal(0, a.Count);
        Assert.Null(a.Get(7));
    }

    [Fact]
    public void JsonParamAndStringPairListKeepTheirEntries()
    {
        JsonParam json = new JsonParam();
        json.Add("a", 1);
        json.Add("b", 12345678901L);
        json.Add("c", 1.5f);
        json.Add("d", "x");
        json.AddJson("e", JsonMapper.ToObject("[1]"));
        // ToJson keeps insertion order, and the indexer reads by position, so [3] is the "d"
        // entry.
        Assert.Equal("{\"a\":1,\"b\":12345678901,\"c\":1.5,\"d\":\"x\",\"e\":[1]}", json.ToJson());
        Assert.Equal("x", (string)json[3]);
        json.Clear();
        Assert.Equal(0, json.Count);
        StringPairList pairs = new StringPairList();
        pairs.Add("a", "1");
        pairs.Add("b", "2");
        // Each pair prints as first, space, second, semicolon.
        Assert.Equal("a 1;b 2;", pairs.ToString());
        Assert.Equal("2", pairs[1].Second);
        pairs.Clear();
        Assert.Equal(0, pairs.Count);
    }

    [Fact]
    public void UtilHashesChecksEmailsAndSortsByTime()
    {
        Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", Util.MD5Encrypt(" 123456 "));
        // An address with a short domain or a space is rejected.
        Assert.False(Util.CheckValidEmailAddress("a@b.cn"));
        Assert.True(Util.CheckValidEmailAddress("zhang.san@mail.example.com"));
        Assert.False(Util.CheckValidEmailAddress("zhang san@example"));
        string[] times = { "2016-03-01 09:00:00", "2015-12-31 23:59:59", "2016-03-01 10:00:00" };
        List<IParamSet> list = times.Select(t =>
        {
            CParamSet s = new CParamSet();
            s.RegisterString("createTime", t);
            return (IParamSet)s;
        }).ToList();
        // true puts the latest time first: times[2], times[0], times[1]; false gives the reverse.
        Util.TimeSort(list, "createTime", true);
        Assert.Equal(new[] { times[2], times[0], times[1] }, list.Select(s => s.GetString("createTime")));
        Util.TimeSort(list, "createTime", false);
        Assert.Equal(new[] { times[1], times[0], times[2] }, list.Select(s => s.GetString("createTime")));
    }

    [Fact]
    public void DebugerPrintsOnlyWhenEnabled()
    {
        Action log = () =>
        {
            Debuger.Log("a {0}", 1);
            Debuger.LogError("b {0}", 2);
        };
        try
        {
            // Disabled, neither call prints; the finally block turns logging back on even if the
            // assertion fails.
            Debuger.EnableLog = false;
            Assert.Equal("", Scene.Printed(log));
        }
        finally
        {
            Debuger.EnableLog = true;
        }
        // Enabled, Log and LogError each print their formatted text as a line to the captured
        // output.
        Assert.Equal("a 1" + Environment.NewLine + "b 2" + Environment.NewLine, Scene.Printed(log));
    }

    [Fact]
    public void UserInfoStoresJsonValuesByType()
    {
        UserInfo info = new UserInfo();
        // InitLogin stores each customer field by its JSON type: int, long, double and string map
        // to Int, Int64, Float and String, and a null becomes a String holding "".
        info.InitLogin(JsonMapper.ToObject("{\"customer\":{\"userId\":1,\"phone\":13800000001,\"creditSum\":5000.0,\"realName\":\"张三\",\"recomUser\":null}}"));
        Assert.Equal(new Dictionary<string, eParamType> { ["userId"] = eParamType.Int, ["phone"] = eParamType.Int64,
            ["creditSum"] = eParamType.Float, ["realName"] = eParamType.String, ["recomUser"] = eParamType.String }, Types(info));
        Assert.Equal(13800000001L, info.GetInt64("phone"));
        Assert.Equal(5000f, info.GetFloat("creditSum"));
        Assert.Equal("张三", info.GetString("realName"));
        Assert.Equal("", info.GetString("recomUser"));
        Assert.False(info.IsOrderListInit);
        // IsOrderListInit turns true only once InitOrderList has run.
        info.InitOrderList(JsonMapper.ToObject("{\"orderList\":[{\"id\":2,\"productPrice\":2400.5}]}"));
        info.InitBillList(JsonMapper.ToObject("{\"billList\":[{\"id\":3},{\"id\":4}]}"));
        info.InitAuthInfoList(JsonMapper.ToObject("{\"authInfoList\":[{\"type\":7,\"submitTime\":\"2016-01-01 10:00:00\"}]}"));
        Assert.True(info.IsOrderListInit);
        Assert.Equal(2400.5f, info.GetOrderList()[0].GetFloat("productPrice"));
        Assert.Equal(eParamType.Int, Types(info.GetOrderList()[0])["id"]);
        Assert.Equal(new[] { 3, 4 }, info.GetBillList().Select(b => b.GetInt("id")));
        Assert.Equal("2016-01-01 10:00:00", info.GetAuthInfoList()[0].GetString("submitTime"));

        info.Set("realName", "李四");
        info.Set("userId", 2);
        // Set updates a key of the same type and adds a new key such as "n".
        info.Set("n", 5);
        Assert.Equal("李四", info.GetString("realName"));
        Assert.Equal(2, info.GetInt("userId"));
        Assert.Equal(5, info.GetInt("n"));
        // A value of another type replaces the entry along with its type: "userId" becomes a
        // String and "realName" an Int.
        info.Set("userId", "x");
        info.Set("realName", 9);
        Assert.Equal(eParamType.String, Types(info)["userId"]);
        Assert.Equal("x", info.GetString("userId"));
        Assert.Equal(9, info.GetInt("realName"));
        // The five login fields plus "n" make 6.
        Assert.Equal(6, info.Count);
    }
}

/// <summary>
/// HttpHelper is the one Scene's constructor places under Root with TargetUrl set to the server.
/// </summary>
public class UrlApiTests : Scene
{
    [Fact]
    public void GetUrlApiGivesTheFirstSegmentAfterTheTarget()
    {
        HttpHelper http = Root.transform.Find("HttpHelper").GetComponent<HttpHelper>();
        // After TargetUrl, the segment up to the next slash is returned; with no slash after it,
        // the result is "".
        Assert.Equal("customer", http.GetUrlApi(http.TargetUrl + "customer/login.do"));
        Assert.Equal("", http.GetUrlApi(http.TargetUrl + "version"));
        // A prefix of TargetUrl's length that does not match it also gives "".
        Assert.Equal("", http.GetUrlApi(new string('x', http.TargetUrl.Length) + "customer/login.do"));
    }
}
