using System.Collections.Generic;
using LitJson;

/// <summary>
/// The signed-in user's fields and lists, filled from the server's replies.
/// </summary>
public class UserInfo : CParamSet
{
    public static readonly UserInfo Instance = new UserInfo();

    private List<IParamSet> m_AuthInfoList = new List<IParamSet>();
    private List<IParamSet> m_OrderList = new List<IParamSet>();
    private List<IParamSet> m_BillList = new List<IParamSet>();
    private bool m_bIsOrderListInit = false;

    /// <summary>
    /// Replaces the key's value, registering the key when it is new or held another type.
    /// </summary>
    public void Set(string strKey, string strVal)
    {
        if (!SetString(strKey, strVal))
        {
            UnRegister(strKey);
            RegisterString(strKey, strVal);
        }
    }

    public void Set(string strKey, int nVal)
    {
        if (!SetInt(strKey, nVal))
        {
            UnRegister(strKey);
            RegisterInt(strKey, nVal);
        }
    }

    //登录返回的customer
    public void InitLogin(JsonData rtn)
    {
        Fill(this, rtn["customer"]);
    }

    public void InitScore(JsonData rtn)
    {
        Put(this, "creditSum", rtn["creditSum"]);
        Put(this, "useSum", rtn["useSum"]);
    }

    public void InitAuthInfoList(JsonData rtn)
    {
        m_AuthInfoList = ToList(rtn["authInfoList"]);
    }

    public void InitOrderList(JsonData rtn)
    {
        m_OrderList = ToList(rtn["orderList"]);
        m_bIsOrderListInit = true;
    }

    public void InitBillList(JsonData rtn)
    {
        m_BillList = ToList(rtn["billList"]);
    }

    public List<IParamSet> GetAuthInfoList()
    {
        return m_AuthInfoList;
    }

    public List<IParamSet> GetOrderList()
    {
        return m_OrderList;
    }

    public List<IParamSet> GetBillList()
    {
        return m_BillList;
    }

    public bool IsOrderListInit
    {
        get { return m_bIsOrderListInit; }
    }

    private static List<IParamSet> ToList(JsonData array)
    {
        List<IParamSet> list = new List<IParamSet>();
        for (int i = 0; i != array.Count; ++i)
        {
            CParamSet item = new CParamSet();
            Fill(item, array[i]);
            list.Add(item);
        }
        return list;
    }

    private static void Fill(CParamSet set, JsonData obj)
    {
        foreach (string strKey in obj.Keys)
        {
            Put(set, strKey, obj[strKey]);
        }
    }

    /// <summary>
    /// Stores a JSON value by its type: int as Int, long as Int64, decimal as Float, the rest as
    /// String; an old value of the key is dropped first.
    /// </summary>
    private static void Put(CParamSet set, string strKey, JsonData value)
    {
        set.UnRegister(strKey);
        if (value == null)
        {
            set.RegisterString(strKey, string.Empty);
        }
        else if (value.IsInt)
        {
            set.RegisterInt(strKey, (int)value);
        }
        else if (value.IsLong)
        {
            set.RegisterInt64(strKey, (long)value);
        }
        else if (value.IsDouble)
        {
            set.RegisterFloat(strKey, (float)(double)value);
        }
        else
        {
            set.RegisterString(strKey, value.ToString());
        }
    }
}
