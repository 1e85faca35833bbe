/*
 * A store of typed parameters keyed by string, with change callbacks per key. A key is registered
 * with a type, either with no data through Register or with a starting value through the typed
 * Register methods. After that, typed getters, setters and Inc/Dec calls work on it by key.
 * Callbacks with the OnPropertyChanged shape receive the key and the old and new IParam. QueryAll
 * fills a caller-supplied IParamList, so the two interfaces work together.
 */
using System.Collections.Generic;
using System.Collections;

//参数的第三个事件形参
public delegate void OnPropertyChanged(string strKey, IParam old, IParam now);


/// <summary>
/// Enumeration yields IEnumObject items, each pairing a key name with its parameter.
/// </summary>
public interface IParamSet : IEnumerable<IEnumObject>
{
    bool Contains(string strKey);

    //注册一个事件
    bool RegisterCallBack(string strKey, OnPropertyChanged cb);
    //UnRegitster一个事件
    bool UnRegisterCallBack(string strKey, OnPropertyChanged cb);

    //注册一个类型 初始化没有数据
    bool Register(string strKey, eParamType eType);
    //开始注册时确定类型和初始化
    bool RegisterInt(string strKey, int nVal);
    bool RegisterInt64(string strKey, long nVal);
    bool RegisterFloat(string strKey, float fVal);
    bool RegisterString(string strKey, string strVal);
    bool RegisterObject(string strKey, object objVal);
    //反注册
    bool UnRegister(string strKey);

    //getter 
    int GetInt(string strKey);
    long GetInt64(string strKey);
    float GetFloat(string strKey);
    string GetString(string strKey);
    object GetObject(string strKey);
    //直接提供一个转换好的方法
    T GetObject<T>(string strKey) where T : class;

    //setter 引用类型必须注册了类型
    bool SetInt(string strKey, int nVal);
    bool SetInt64(string strKey, long nVal);
    bool SetFloat(string strKey, float fVal);
    bool SetString(string strKey, string strVal);
    bool SetObject(string strKey, object objVal);

    //Inc 操作
    bool IncInt(string strProp, int nVal);
    bool DecInt(string strProp, int nVal);
    bool IncInt64(string strProp, long nVal);
    bool DecInt64(string strProp, long nVal);
    bool IncFloat(string strProp, float fVal);
    bool DecFloat(string strProp, float fVal);

    //将对应的参数对象按顺序添加到参数列表中
    void QueryAll(IParamList args);

    void Clear();

    int Count { get; }
}
