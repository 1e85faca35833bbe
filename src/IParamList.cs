/*
 * An ordered list of typed parameters addressed by index. Each Add method returns an IParamList,
 * so calls can be chained, as in list.AddInt(1).AddString(s), and entries are then read back by
 * position with the matching typed getter.
 */
using System.Collections.Generic;

//参数枚举列表接口
public interface IParamList : IEnumerable<IParam>
{
    IParamList AddInt(int nVal);
    IParamList AddInt64(long nVal);
    IParamList AddFloat(float fVal);
    IParamList AddString(string str);
    IParamList AddObject(object obj);

    IParamList AddParamList(IParamList pl);

    int GetInt(int nIdx);
    long GetInt64(int nIdx);
    float GetFloat(int nIdx);
    string GetString(int nIdx);
    object GetObject(int nIdx);

    bool SetInt(int nIdx, int nVal);
    bool SetInt64(int nIdx, long nVal);
    bool SetFloat(int nIdx, float fVal);
    bool SetString(int nIdx, string strVal);
    bool SetObject(int nIdx, object objVal);

    /// <summary>
    /// This lets a caller check an entry's eParamType before choosing which typed getter to call.
    /// </summary>
    eParamType GetParamType(int nIdx);

    bool RemoveAt(int nIdx);
    void Clear();

    IParamList Clone();

    int Count { get; }
    IParam this[int index] { get; }
}
