using System;

/// <summary>
/// IParam.StringVal 的实现类
/// 注意:本程序包内不提供 IParam 的直接
/// 实现类，IParam 提供虚属性，请使用 CParamString
/// 进行字符串参数表示,可以参考CParamSet的使用
/// </summary>
class CParamString : IParam
{
    private string m_strVal;

    /// <summary>
    /// Missing string properties read as an empty string, not null.
    /// </summary>
    public static readonly string NULL = string.Empty;

    public override string StringVal
    {
        get
        {
            return m_strVal;
        }

        set
        {
            m_strVal = value;

            return;
        }
    }

    public override eParamType ParamType
    {
        get
        {
            return eParamType.String;
        }
    }
}
