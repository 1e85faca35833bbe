/*
 * Static helpers shared by the UI: they point UI camera input at a layer, give epoch milliseconds,
 * reload the user's orders, bills and score from the server, check emails, sort by date and make
 * MD5 hex hashes. Each reload method posts through HttpHelper, and a private callback stores the
 * reply in UserInfo and then rebuilds the matching MyOrderUI list. The order reply also rebuilds
 * an open bill list. The UICamera field is looked up on the first ToUILayer call and reused after
 * that.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public class Util
{
    public delegate void StringDelegate(string str);
    public delegate void VoidDelegate();

    public static UICamera UICamera = null;
    public static Color GRAY = new Color(185.0f / 255.0f, 185.0f / 255.0f, 185.0f / 255.0f);
    public static Color BLACK = new Color(72.0f/255.0f, 72.0f / 255.0f, 72.0f / 255.0f);
    public static Color RED = new Color(246.0f / 255.0f, 51.0f / 255.0f, 83.0f / 255.0f);
    public static Color YELLOW = new Color(247.0f / 255.0f, 182.0f / 255.0f, 20.0f / 255.0f);
    
    /// <summary>
    /// Set by ReloadScore and run only after a successful score reply; a second call made before
    /// the first reply arrives replaces it.
    /// </summary>
    private static Util.VoidDelegate m_ReloadScoreCB = null;

    private static DateTime utcDtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static void ToUILayer(string strLayer)
    {
        if (UICamera == null)
        {
            UICamera = GameObject.Find("UI Root").GetComponentInChildren<UICamera>();
        }
        // Shifting 1 by the layer index makes a mask with one bit set, so layer 5 gives 32 and
        // only that layer receives events.
        UICamera.eventReceiverMask = 1 << LayerMask.NameToLayer(strLayer);
    }

    public static void ToUILayer(LayerMask mask)
    {
        if (UICamera == null)
        {
            UICamera = GameObject.Find("UI Root").GetComponentInChildren<UICamera>();
        }
        UICamera.eventReceiverMask = mask;
    }

    public static long GetCurrentTimeMillis()
    {
        // Gives milliseconds since the Unix epoch in UTC, with the fraction dropped by the cast to
        // long.
        return (long)(DateTime.UtcNow - utcDtStart).TotalMilliseconds;
    }
    
    public static void ReloadOrderList()
    {
        StringPairList list = new StringPairList();
        list.Add("ownerUserid", UserInfo.Instance.GetInt("userId").ToString());
        list.Add("page","0");
        // Page 0 with size 999 asks for the whole list in one request instead of paging through
        // it.
        list.Add("pageSize", "999");
        HttpHelper.Post("order/orderList.do", list, OnOrderListCallback);
    }


    private static void OnOrderListCallback(StringPairList list, JsonData rtn)
    {
        UserInfo.Instance.InitOrderList(rtn);
        // Passes -1 in place of the current type when no order screen instance exists.
        MyOrderUI.ResetData(eBillType.Order, MyOrderUI.m_OrderInstance == null ? -1 : MyOrderUI.m_OrderInstance.m_nType);
        // An open bill list is built from the orders too, so it is rebuilt whichever reply lands last.
        if (MyOrderUI.m_BillInstance != null)
        {
            MyOrderUI.ResetData(eBillType.Bill, MyOrderUI.m_BillInstance.m_nType);
        }
    }

    public static void ReloadBillList()
    {
        StringPairList list = new StringPairList();
        list.Add("ownerUserid", UserInfo.Instance.GetInt("userId").ToString());
        list.Add("page", "0");
        list.Add("pageSize", "999");
        HttpHelper.Post("bill/list.do", list, OnBillListCallback);
    }


    private static void OnBillListCallback(StringPairList list, JsonData rtn)
    {
        UserInfo.Instance.InitBillList(rtn);
        MyOrderUI.ResetData(eBillType.Bill, MyOrderUI.m_BillInstance == null ? -1 : MyOrderUI.m_BillInstance.m_nType);
    }

    public static void ReloadScore(Util.VoidDelegate cb)
    {
        m_ReloadScoreCB = cb;

        StringPairList list = new StringPairList();
        list.Add("userID", UserInfo.Instance.GetInt("userId").ToString());
        HttpHelper.Post("customer/score.do", list, OnScoreCallback);
    }

    private static void OnScoreCallback(StringPairList list, JsonData rtn)
    {
        // Only resultCode "0" updates the score and auth info and runs the stored callback; any
        // other code shows the server message and skips the callback.
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            UserInfo.Instance.InitScore(rtn);
            UserInfo.Instance.InitAuthInfoList(rtn);

            m_ReloadScoreCB();
        }
        else
            AlertDialog.Alert(rtn["resultMessage"].ToString());
    }


    public static bool CheckValidEmailAddress(string strEmail)
    {
        // Strings shorter than 7 characters fail before the regex runs.
        if (strEmail.Length < 7)
            return false;

        // The local part takes word characters, hyphens and dots. The domain is dotted names or a
        // bracketed first three IPv4 octets, and it ends in 2 to 4 letters or 1 to 3 digits with
        // an optional closing bracket.
        string strPattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        return Regex.IsMatch(strEmail, strPattern);
    }

    /// <summary>
    /// Exchange sort in place: slot i takes any later item that belongs before it, so bIsBack gives
    /// newest first. For dates 2,3,1 ascending, i=0 gives 1,3,2 and i=1 gives 1,2,3.
    /// </summary>
    public static void TimeSort(List<IParamSet> list, string key, bool bIsBack)
    {
        if (list.Count > 1)
        {
            for (int i = 0; i < list.Count - 1; i++)
            {
                for (int j = i + 1; j < list.Count; j++)
                {
                    // list[i] is parsed again on each pass of j because an earlier swap may have
                    // replaced it.
                    DateTime dtOne = DateTime.Parse(list[i].GetString(key));
                    DateTime dtTwo = DateTime.Parse(list[j].GetString(key));

                    if (bIsBack)
                    {
                        if (dtOne < dtTwo)
                        {
                            IParamSet temp = list[i];
                            list[i] = list[j];
                            list[j] = temp;
                        }
                    }
                    else
                    {
                        if (dtOne > dtTwo)
                        {
                            IParamSet temp = list[i];
                            list[i] = list[j];
                            list[j] = temp;
                        }
                    }
                }
            }
        }
    }

    public static string MD5Encrypt(string str)
    {
        // Trimming first means surrounding whitespace leaves the hash unchanged.
        byte[] buffer = Encoding.Default.GetBytes(str.Trim());
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(buffer);
        // BitConverter writes uppercase pairs joined by dashes, so removing the dashes leaves 32
        // uppercase hex characters.
        return BitConverter.ToString(hash).Replace("-", string.Empty);
    } 
}
