/*
 * Abstract base for typed parameter values, created through static factories that draw from one
 * object pool per concrete type. Each factory sets the value and marks the instance valid. Destory
 * recycles the instance into its pool, guarded by the validity flag. The virtual accessors return
 * NULL defaults and ignore writes, so a subclass overrides only the accessors for its own type
 * plus ParamType.
 */
using System;

/// <summary>
/// 参数类抽象定义
/// </summary>
public abstract class IParam : IRecyclable
{
    private bool m_bIsValid = true;

    /// <summary>
    /// The factories look up slot (int)type - 1, so this array order must line up with the
    /// eParamType values they use. Each pool is constructed with 100 as its second argument.
    /// </summary>
    private static CObjectPool[] m_Pool = new CObjectPool[] { new CObjectPool(typeof(CParamInt), 100), new CObjectPool(typeof(CParamInt64), 100),
                                                        new CObjectPool(typeof(CParamFloat), 100),new CObjectPool(typeof(CParamString), 100),
                                                        new CObjectPool(typeof(CParamObject), 100) };

    // 构建一个Int型参数
    public static IParam NewInt(int nVal)
    {
        IParam ip = (IParam)(m_Pool[(int)eParamType.Int - 1].NewInstance());
        ip.IntVal = nVal;
        ip.m_bIsValid = true;

        return ip;
    }

    // 构建一个LInt型参数
    public static IParam NewInt64(Int64 nVal)
    {
        IParam ip = (IParam)(m_Pool[(int)eParamType.Int64 - 1].NewInstance());
        ip.Int64Val = nVal;
        ip.m_bIsValid = true;

        return ip;
    }
    // 构建一个Float型参数
    public static IParam NewFLoat(float fVal)
    {
        IParam ip = (IParam)(m_Pool[(int)eParamType.Float - 1].NewInstance());
        ip.FloatVal = fVal;
        ip.m_bIsValid = true;

        return ip;
    }

    // 构建一个String型参数
    public static IParam NewString(string strVal)
    {
        IParam ip = (IParam)(m_Pool[(int)eParamType.String - 1].NewInstance());
        ip.StringVal = strVal;
        ip.m_bIsValid = true;

        return ip; 
    }

    // 构建一个Object型参数
    public static IParam NewObject(object objVal)
    {
        IParam ip = (IParam)(m_Pool[(int)eParamType.Object - 1].NewInstance());
        ip.ObjectVal = objVal;
        ip.m_bIsValid = true;

        return ip;
    }

    // 参数是否有效
    public bool IsValid
    {
        get { return m_bIsValid; }
    }

    // 销毁自己
    public virtual void Destory()
    {
        // Makes Destory idempotent: the flag is cleared after recycling, so a repeated call
        // returns here instead of recycling the instance twice.
        if (IsValid == false)
        {
            return;
        }
        // An instance whose ParamType is Invalid (0) would index -1 here and throw.
        m_Pool[(int)ParamType - 1].RecycleInstance(this);
        m_bIsValid = false;
    }

    /// <summary>
    /// 允许外部取得整型参数值。当且仅当参数类型为整型时该属性才可用
    /// </summary>
    public virtual int IntVal
    {
        get { return CParamInt.NULL; }
        // Setters on the base discard the value, so writing a property for another type has no
        // effect unless the subclass overrides it.
        set { return; }
    }

    public virtual Int64 Int64Val
    {
        get { return CParamInt64.NULL; }
        set { return; }
    }

    /// <summary>
    /// 允许外部取得以浮点类型表示的参数值。当且仅当参数类型为浮点型时该属性才生效
    /// </summary>
    public virtual float FloatVal
    {
        get { return CParamFloat.NULL; }
        set { return; }
    }

    /// <summary>
    /// 允许外部取得字符串类型参数值。当且仅当参数类型为字符串类型时该属性才有效
    /// </summary>
    public virtual string StringVal
    {
        get { return CParamString.NULL; }
        set { return; }
    }

    /// <summary>
    /// 允许外部取得Object类型参数值。当且仅当参数类型为Object类型时该属性才有效
    /// </summary>
    public virtual object ObjectVal
    {
        get { return CParamObject.NULL; }
        set { return; }
    }

    /// <summary>
    /// A direct cast: a mismatched T throws InvalidCastException, and a null ObjectVal with a
    /// value-type T throws NullReferenceException.
    /// </summary>
    public T ObjectT<T>() {
		return (T)ObjectVal;
	}

    // 取得参数类型

    public virtual eParamType ParamType
    {
        get { return eParamType.Invalid; }
    }
}
