/*
 * Stores named, typed parameters (Int, Int64, Float, String, Object) in a hash table of chained
 * buckets, and each entry can carry its own change callbacks. Registering hashes the key to a
 * bucket and links a new node at the head of that chain. The table grows when the count reaches
 * the bucket count. Lookups, setters and removal all re-hash with the same function against the
 * current table size. A typed setter checks the stored type and skips an unchanged value;
 * otherwise it writes the value and then notifies a snapshot of the entry's callbacks, passing
 * pooled old and new parameters that are destroyed afterwards. Enumeration walks buckets in index
 * order, so foreach and QueryAll see table order, not registration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// 参数集合
public class CParamSet : IEnumerable<IEnumObject>, IParamSet
{
    /// <summary>
    /// Starts with 8 buckets, and Clear restores the same size. Resize builds larger tables through
    /// the private sized constructor.
    /// </summary>
    public CParamSet()
    {
        m_Set = new Node[8];
    }

    #region IEnumerable<IEnumObject> 成员
    /// <summary>
    /// Both enumerators capture the current bucket array. If a later Register triggers Resize, or
    /// Clear swaps in a new array, an enumerator that already exists keeps walking the old array.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return new Enumerator(m_Set);
    }
    IEnumerator<IEnumObject> IEnumerable<IEnumObject>.GetEnumerator()
    {
        return new Enumerator(m_Set);
    }
    #endregion

    #region IParamSet 成员
    /// <summary>
    /// 指定属性是否存在
    /// </summary>
    /// <param name="strKey">属性名称</param>
    /// <returns>属性是否存在</returns>
    public bool Contains(string strKey)
    {
        // Uses the same hash lookup as the getters, so a null key throws inside the hash function
        // when it reads Length.
        return GetNode(strKey) != null;
    }

    /// <summary>
    /// 注册练习操作符
    /// </summary>
    /// <param name="strKey">属性名称</param>
    /// <param name="eType">注册类型</param>
    /// <returns>注册是否成功</returns>
    public bool Register(string strKey, eParamType eType)
    {
        // Returns false when the name already exists. Otherwise the new entry holds its type's
        // zero value: 0, an empty string or a null object.
        return InnerRegister(strKey, eType) != null;
    }

    /// <summary>
    /// 便捷注册Int
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="nVal">属性值</param>
    /// <returns>注册成功返回true</returns>
    public bool RegisterInt(string strKey, int nVal)
    {
        // The value goes straight into the new node's IParam and bypasses InnerSetInt. A fresh
        // node has no callbacks, so nothing is notified. On a duplicate name the existing entry
        // and its value stay untouched.
        Node node = InnerRegister(strKey, eParamType.Int);

        if (node == null)
        {
            return false;
        }

        node.m_Value.IntVal = nVal;
        return true;
    }

    /// <summary>
    /// 注册Int64
    /// </summary>
    /// <param name="strKey"></param>
    /// <param name="nVal"></param>
    /// <returns></returns>
    public bool RegisterInt64(string strKey, Int64 nVal)
    {
        Node node = InnerRegister(strKey, eParamType.Int64);

        if (node == null)
        {
            return false;
        }

        node.m_Value.Int64Val = nVal;
        return true;
    }
    /// <summary>
    /// 便捷注册Float
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="fVal">属性值</param>
    /// <returns>注册成功返回true</returns>
    public bool RegisterFloat(string strKey, float fVal)
    {
        Node node = InnerRegister(strKey, eParamType.Float);

        if (node == null)
        {
            return false;
        }

        node.m_Value.FloatVal = fVal;
        return true;
    }

    /// <summary>
    /// 便捷注册String
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="strVal">属性值</param>
    /// <returns>注册成功返回true</returns>
    public bool RegisterString(string strKey, string strVal)
    {
        Node node = InnerRegister(strKey, eParamType.String);

        if (node == null)
        {
            return false;
        }

        node.m_Value.StringVal = strVal;
        return true;
    }

    /// <summary>
    /// 便捷注册object
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="objVal">属性值</param>
    /// <returns>注册成功返回true</returns>
    public bool RegisterObject(string strKey, object objVal)
    {
        // Follows the same pattern as RegisterInt: a duplicate name returns false and leaves the
        // existing entry, including its type, unchanged.
        Node node = InnerRegister(strKey, eParamType.Object);

        if (node == null)
        {
            return false;
        }

        node.m_Value.ObjectVal = objVal;
        return true;
    }

    /// <summary>
    /// 注销操作符
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <returns>注销是否成功</returns>
    public bool UnRegister(string strKey)
    {
        // Walks the key's bucket chain and keeps the previous node so the match can be unlinked. A
        // head match replaces the bucket slot; otherwise the predecessor skips over the node.
        uint nHC = CalcStrHashCode(strKey);
        uint nIdx = nHC % (uint)m_Set.Length;
        Node node = m_Set[nIdx];
        Node prev = null;

        while (node != null)
        {
            if (node.m_strName == strKey)
            {
                if (prev == null)
                {
                    m_Set[nIdx] = m_Set[nIdx].m_Next;
                }
                else
                {
                    prev.m_Next = node.m_Next;
                }

                // The count drops only when a node is actually unlinked. An unknown name returns
                // false and leaves the count alone. Callbacks leave with the node, so
                // re-registering the name starts with none.
                --m_nCount;

                return true;
            }

            prev = node;
            node = node.m_Next;
        }

        return false;
    }
    /// <summary>
    /// 注册回调
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="cb">注册的回调</param>
    /// <returns>注册是否成功</returns>
    public bool RegisterCallBack(string strKey, OnPropertyChanged cb)
    {
        // Callbacks attach only to a name that is already registered. The list is created lazily
        // on the first callback.
        Node node = GetNode(strKey);
        if (node == null)
        {
            return false;
        }

        //无任何回调
        if (node.m_CallBack == null)
        {
            node.m_CallBack = new List<OnPropertyChanged>();
        }
        else
        {
            //同一对象的同一方法判定重复
            foreach (OnPropertyChanged cbp in node.m_CallBack)
            {
                // Delegate equality compares target and method. Adding the same method of the same
                // object twice returns false, while the same method on another instance is
                // accepted.
                if (cbp.Equals(cb))
                {
                    return false;
                }
            }
        }

        node.m_CallBack.Add(cb);

        return true;
    }

    /// <summary>
    /// 注销操作符回调
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <param name="cb">回调</param>
    /// <returns>注销是否成功</returns>
    public bool UnRegisterCallBack(string strKey, OnPropertyChanged cb)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return false;
        }

        if (node.m_CallBack == null)
        {
            return false;
        }

        // Removes the callback with the same target and method.
        for (int i = 0; i != node.m_CallBack.Count; ++i)
        {
            // Removes only the first equal delegate and returns at once. The list stays allocated
            // even when it becomes empty, so later setters still take the notifying branch with
            // nothing to call.
            if (node.m_CallBack[i].Equals(cb))
            {
                node.m_CallBack.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 取得Int值
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <returns>若属性不存或类型不符合则返回CParam.NULL,反之返回属性值</returns>
    public int GetInt(string strKey)
    {
        // A missing name returns CParamInt.NULL, and a stored value can also equal that, so use
        // Contains to tell the two apart. No type check is made: a non-Int entry answers with
        // whatever its IParam subclass returns for IntVal.
        Node node = GetNode(strKey);
        if (node == null)
        {
            return CParamInt.NULL;
        }

        return node.m_Value.IntVal;
    }

    public Int64 GetInt64(string strKey)
    {
        // Same lookup as GetInt, with CParamInt64.NULL for a missing name and no type check.
        Node node = GetNode(strKey);
        if (node == null)
        {
            return CParamInt64.NULL;
        }

        return node.m_Value.Int64Val;
    }
    /// <summary>
    /// 取得Float值
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <returns>若属性不存或类型不符合则返回CParam.NULL,反之返回属性值</returns>
    public float GetFloat(string strKey)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return CParamFloat.NULL;
        }

        // An Int entry is widened to float; for example, IntVal 7 returns 7.0f. Ints with
        // magnitude above 2^24 can lose precision. Every other type returns its own FloatVal.
        switch (node.m_Value.ParamType)
        {
            case eParamType.Int:
                return node.m_Value.IntVal;
        }

        return node.m_Value.FloatVal;
    }

    /// <summary>
    /// 取得String值
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <returns>若属性不存或类型不符合则返回CParam.NULL,反之返回属性值</returns>
    public string GetString(string strKey)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return CParamString.NULL;
        }

        // Int and Float entries are formatted with the parameterless ToString, which follows the
        // current culture. Other types return their StringVal.
        switch (node.m_Value.ParamType)
        {
            case eParamType.Int:
                return node.m_Value.IntVal.ToString();
            case eParamType.Float:
                return node.m_Value.FloatVal.ToString();
        }

        return node.m_Value.StringVal;
    }

    /// <summary>
    /// 取得Object值
    /// </summary>
    /// <param name="strKey">属性名</param>
    /// <returns>若属性不存或类型不符合则返回CParam.NULL,反之返回属性值</returns>
    public object GetObject(string strKey)
    {
        // No type check: a non-Object entry returns whatever its IParam subclass gives for
        // ObjectVal.
        Node node = GetNode(strKey);
        if (node == null)
        {
            return CParamObject.NULL;
        }

        return node.m_Value.ObjectVal;
    }

    public T GetObject<T>(string strKey) where T : class
    {
        // A null value returns null. The cast is direct, so a non-null value of an unrelated type
        // throws InvalidCastException.
        object obj = GetObject(strKey);
        if (obj != null)
        {
            return (T)obj;
        }
        return null;
    }

    /// <summary>
    /// 设置Int操作符值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="nVal">设置值</param>
    /// <returns>设置是否成功</returns>
    public bool SetInt(string strKey, int nVal)
    {
        // Returns false and changes nothing when the name is missing or was registered with
        // another type. Unlike GetFloat and GetString, no conversion is attempted.
        Node node = GetNode(strKey);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int)
        {
            return false;
        }

        return InnerSetInt(node, nVal);
    }

    public bool SetInt64(string strKey, Int64 nVal)
    {
        Node node = GetNode(strKey);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int64)
        {
            return false;
        }

        return InnerSetInt64(node, nVal);
    }
    /// <summary>
    /// 设置Float操作符值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="fVal">设置值</param>
    /// <returns>设置是否成功</returns>
    public bool SetFloat(string strKey, float fVal)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Float)
        {
            return false;
        }

        return InnerSetFloat(node, fVal);
    }

    /// <summary>
    /// 设置String操作符值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="strVal">设置值</param>
    /// <returns>设置是否成功</returns>
    public bool SetString(string strKey, string strVal)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.String)
        {
            return false;
        }

        // String == compares contents, so assigning an equal string returns true without firing
        // callbacks.
        if (node.m_Value.StringVal == strVal)
        {
            return true;
        }

        if (node.m_CallBack == null)
        {
            node.m_Value.StringVal = strVal;
        }
        else
        {
            // Old and new values are wrapped in pooled IParam objects so callbacks see both. The
            // node is updated before the loop, so a callback that reads this set already gets
            // strVal.
            IParam oldp = IParam.NewString(node.m_Value.StringVal);
            IParam newp = IParam.NewString(strVal);

            node.m_Value.StringVal = strVal;

            // Iterating over a copy lets a callback register or unregister callbacks on this entry
            // without breaking the loop. Such changes take effect from the next change.
            foreach (OnPropertyChanged cb in node.m_CallBack.ToArray())
            {
                cb(node.m_strName, oldp, newp);
            }

            // The wrappers go back to the pool only after every callback has run, so callbacks
            // must not hold on to oldp or newp.
            oldp.Destory();
            newp.Destory();
        }

        return true;
    }

    /// <summary>
    /// 设置Object操作符值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="objVal">设置值</param>
    /// <returns>设置是否成功</returns>
    public bool SetObject(string strKey, object objVal)
    {
        Node node = GetNode(strKey);
        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Object)
        {
            return false;
        }

        // == on object is reference equality, so a different but equal instance still counts as a
        // change and fires callbacks.
        if (node.m_Value.ObjectVal == objVal)
        {
            return true;
        }

        if (node.m_CallBack == null)
        {
            node.m_Value.ObjectVal = objVal;
        }
        else
        {
            IParam oldp = IParam.NewObject(node.m_Value.ObjectVal);
            IParam newp = IParam.NewObject(objVal);

            node.m_Value.ObjectVal = objVal;

            foreach (OnPropertyChanged cb in node.m_CallBack.ToArray())
            {
                cb(node.m_strName, oldp, newp);
            }

            oldp.Destory();
            newp.Destory();
        }

        return true;
    }

    /// <summary>
    /// 自增Int操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="nVal">自增值</param>
    /// <returns>操作是否成功</returns>
    public bool IncInt(string strProp, int nVal)
    {
        Node node = GetNode(strProp);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int)
        {
            return false;
        }

        // Goes through InnerSetInt, so callbacks fire with old and new values. For example, 5 with
        // nVal 3 stores 8, while nVal 0 changes nothing and notifies nobody. Overflow wraps in the
        // default unchecked context.
        return InnerSetInt(node, node.m_Value.IntVal + nVal);
    }

    /// <summary>
    /// 自减Int操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="nVal">自减值</param>
    /// <returns>操作是否成功</returns>
    public bool DecInt(string strProp, int nVal)
    {
        Node node = GetNode(strProp);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int)
        {
            return false;
        }

        // A negative nVal increases the value; for example, 5 with nVal -2 stores 7.
        return InnerSetInt(node, node.m_Value.IntVal - nVal);
    }

    /// <summary>
    /// 自增Int64操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="nVal">自增值</param>
    /// <returns>操作是否成功</returns>
    public bool IncInt64(string strProp, Int64 nVal)
    {
        Node node = GetNode(strProp);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int64)
        {
            return false;
        }

        return InnerSetInt64(node, node.m_Value.Int64Val + nVal);
    }

    /// <summary>
    /// 自减Int64操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="nVal">自减值</param>
    /// <returns>操作是否成功</returns>
    public bool DecInt64(string strProp, Int64 nVal)
    {
        Node node = GetNode(strProp);

        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Int64)
        {
            return false;
        }

        return InnerSetInt64(node, node.m_Value.Int64Val - nVal);
    }

    /// <summary>
    /// 自增Float操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="fVal">自增值</param>
    /// <returns>操作是否成功</returns>
    public bool IncFloat(string strProp, float fVal)
    {
        Node node = GetNode(strProp);
        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Float)
        {
            return false;
        }

        // Float addition can round away a small step. At 16777216f, adding 1 gives the same float,
        // so nothing is stored or notified.
        return InnerSetFloat(node, node.m_Value.FloatVal + fVal);
    }

    /// <summary>
    /// 自减Float操作符的值
    /// </summary>
    /// <param name="strProp">属性名</param>
    /// <param name="fVal">自减值</param>
    /// <returns>操作是否成功</returns>
    public bool DecFloat(string strProp, float fVal)
    {
        Node node = GetNode(strProp);
        if (node == null)
        {
            return false;
        }

        if (node.m_Value.ParamType != eParamType.Float)
        {
            return false;
        }

        return InnerSetFloat(node, node.m_Value.FloatVal - fVal);
    }
    #endregion

    /// <summary>
    /// Shared by SetInt, IncInt and DecInt after they have checked the type. An equal value returns
    /// true without notification; otherwise the same sequence as SetString runs with Int wrappers.
    /// </summary>
    private bool InnerSetInt(Node node, int nVal)
    {
        if (node.m_Value.IntVal == nVal)
        {
            return true;
        }

        if (node.m_CallBack == null)
        {
            node.m_Value.IntVal = nVal;
        }
        else
        {
            IParam oldp = IParam.NewInt(node.m_Value.IntVal);
            IParam newp = IParam.NewInt(nVal);

            node.m_Value.IntVal = nVal;

            foreach (OnPropertyChanged cb in node.m_CallBack.ToArray())
            {
                cb(node.m_strName, oldp, newp);
            }

            oldp.Destory();
            newp.Destory();
        }

        return true;
    }

    /// <summary>
    /// Int64 counterpart of InnerSetInt, used by SetInt64, IncInt64 and DecInt64.
    /// </summary>
    private bool InnerSetInt64(Node node, Int64 nVal)
    {
        if (node.m_Value.Int64Val == nVal)
        {
            return true;
        }

        if (node.m_CallBack == null)
        {
            node.m_Value.Int64Val = nVal;
        }
        else
        {
            IParam oldp = IParam.NewInt64(node.m_Value.Int64Val);
            IParam newp = IParam.NewInt64(nVal);

            node.m_Value.Int64Val = nVal;

            foreach (OnPropertyChanged cb in node.m_CallBack.ToArray())
            {
                cb(node.m_strName, oldp, newp);
            }

            oldp.Destory();
            newp.Destory();
        }

        return true;
    }

    private bool InnerSetFloat(Node node, float fVal)
    {
        // NaN never equals itself, so setting NaN on an entry that already holds NaN still counts
        // as a change and fires callbacks.
        if (node.m_Value.FloatVal == fVal)
        {
            return true;
        }

        if (node.m_CallBack == null)
        {
            node.m_Value.FloatVal = fVal;
        }
        else
        {
            IParam oldp = IParam.NewFLoat(node.m_Value.FloatVal);
            IParam newp = IParam.NewFLoat(fVal);

            node.m_Value.FloatVal = fVal;

            foreach (OnPropertyChanged cb in node.m_CallBack.ToArray())
            {
                cb(node.m_strName, oldp, newp);
            }

            oldp.Destory();
            newp.Destory();
        }

        return true;
    }

    public int Count
    {
        // Goes up by one for each successful registration and down by one for each successful
        // UnRegister; Clear resets it to zero.
        get { return m_nCount; }
    }


    public void QueryAll(IParamList args)
    {
        // Appends values only, without names, in bucket order, and that order can change after a
        // resize. An entry whose type matches no case adds nothing.
        foreach (IEnumObject obj in this)
        {
            switch (obj.Param.ParamType)
            {
                case eParamType.Int:        args.AddInt(obj.Param.IntVal);          break;
                case eParamType.Int64:      args.AddInt64(obj.Param.Int64Val);      break;
                case eParamType.Float:      args.AddFloat(obj.Param.FloatVal);      break;
                case eParamType.String:     args.AddString(obj.Param.StringVal);    break;
                case eParamType.Object:     args.AddObject(obj.Param.ObjectVal);    break;
            }
        }
    }

    #region 成员变量
    /// <summary>
    /// 清除所有的属性
    /// </summary>
    public void Clear()
    {
        // Drops all nodes together with their callback lists and restores the initial 8 buckets.
        m_nCount = 0;
        m_Set = new Node[8];
    }

    /// <summary>
    /// Name and value pair handed out by the enumerator. Param is the entry's live IParam, so
    /// writing through it changes the stored value without running callbacks.
    /// </summary>
    private struct CEnumObj : IEnumObject
    {
        private string m_strName;
        private IParam m_Param;

        public CEnumObj(string strName, IParam param)
        {
            m_strName = strName;
            m_Param = param;
        }

        public string Name
        {
            get { return m_strName; }
        }

        public IParam Param
        {
            get { return m_Param; }
        }
    }

    /// <summary>
    /// Cursor over the bucket array: m_nEnumIdx is the current bucket and m_EnumNode the current
    /// node. Both start at, and Reset returns them to, a position before the first entry.
    /// </summary>
    private class Enumerator : IEnumerator<IEnumObject>
    {
        private int m_nEnumIdx = -1;
        private Node m_EnumNode = null;
        private Node[] m_NodeSet = null;

        public Enumerator(Node[] set)
        {
            m_NodeSet = set;
        }

        #region IEnumerator 成员
        object IEnumerator.Current
        {
            get
            {
                return new CEnumObj(m_EnumNode.m_strName, m_EnumNode.m_Value);
            }
        }

        IEnumObject IEnumerator<IEnumObject>.Current
        {
            get
            {
                return new CEnumObj(m_EnumNode.m_strName, m_EnumNode.m_Value);
            }
        }

        public void Dispose()
        {
        }

        public void Reset()
        {
            m_nEnumIdx = -1;
            m_EnumNode = null;
        }

        public bool MoveNext()
        {
            // At the start, or at the end of a chain, scan forward to the next non-empty bucket;
            // otherwise follow the chain. For example, with single nodes in buckets 2 and 5,
            // successive calls yield bucket 2, then bucket 5, then false.
            if (m_EnumNode == null || m_EnumNode.m_Next == null)
            {
                while (((++m_nEnumIdx) < m_NodeSet.Length))
                {
                    if (m_NodeSet[m_nEnumIdx] != null)
                    {
                        m_EnumNode = m_NodeSet[m_nEnumIdx];
                        return true;
                    }
                }

                return false;
            }

            m_EnumNode = m_EnumNode.m_Next;

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Rebuilds into twice as many buckets as entries (8 entries in 8 buckets become 16) by
    /// re-registering every entry in a temporary set, then takes over its bucket array. The count
    /// stays valid because every entry is copied. New nodes and new IParam wrappers replace the old
    /// ones. Object values are copied by reference.
    /// </summary>
    private void Resize()
    {
        CParamSet newSet = new CParamSet(m_nCount * 2);
        Node it = null;
        Node[] nodes = m_Set;

        foreach (Node n in nodes)
        {
            it = n;
            while (it != null)
            {
                newSet.Register(it.m_strName, it.m_Value.ParamType);
                switch (it.m_Value.ParamType)
                {
                    case eParamType.Int:
                        newSet.SetInt(it.m_strName, it.m_Value.IntVal);
                        break;

                    case eParamType.Int64:
                        newSet.SetInt64(it.m_strName, it.m_Value.Int64Val);
                        break;

                    case eParamType.Float:
                        newSet.SetFloat(it.m_strName, it.m_Value.FloatVal);
                        break;

                    case eParamType.String:
                        newSet.SetString(it.m_strName, it.m_Value.StringVal);
                        break;

                    case eParamType.Object:
                        newSet.SetObject(it.m_strName, it.m_Value.ObjectVal);
                        break;
                }

                // The callback list moves after the value, so copying it fires no callback.
                newSet.GetNode(it.m_strName).m_CallBack = it.m_CallBack;
                it = it.m_Next;
            }
        }

        m_Set = newSet.m_Set;
    }

    //计算字符串的HashCode值
    private uint CalcStrHashCode(string strKey)
    {
        // Polynomial hash with multiplier 131 that wraps modulo 2^32 in the default unchecked
        // context. For example, "ab" gives 97*131+98 = 12805, and 12805 % 8 places it in bucket 5
        // of the initial table.
        uint ret = 0;

        for (int i = 0, l = strKey.Length; i != l; ++i)
        {
            ret = ret * 131 + strKey[i];
        }

        return ret;
    }
    /// <summary>
    /// Scans the key's bucket chain with ordinal string equality. The bucket index depends on the
    /// current table size, so the same key can sit in a different bucket after Resize.
    /// </summary>
    private Node GetNode(string strKey)
    {
        uint nHC = CalcStrHashCode(strKey);
        uint nIdx = nHC % (uint)m_Set.Length;
        Node node = m_Set[nIdx];
        while (node != null)
        {
            if (node.m_strName == strKey)
            {
                return node;
            }

            node = node.m_Next;
        }

        return null;
    }

    private Node InnerRegister(string strKey, eParamType et)
    {
        // Grows before inserting once the entries reach the bucket count; for example, the 9th
        // registration into 8 buckets resizes to 16. This check runs before the duplicate test, so
        // a rejected duplicate can still cause a resize.
        if (m_nCount >= m_Set.Length)
        {
            Resize();
        }

        // The index is computed after any resize because m_Set.Length may have changed.
        uint nHC = CalcStrHashCode(strKey);
        uint nIdx = nHC % (uint)m_Set.Length;
        Node insert = m_Set[nIdx];

        if (insert == null)
        {
            insert = new Node();
            m_Set[nIdx] = insert;
        }
        else
        {
            // Searches the whole chain for a duplicate before linking. A match returns null and
            // leaves the count unchanged.
            while (insert != null)
            {
                if (insert.m_strName == strKey)
                {
                    return null;
                }

                insert = insert.m_Next;
            }

            // New nodes go to the chain head, so within a bucket the enumerator sees the latest
            // registration first.
            insert = new Node();
            insert.m_Next = m_Set[nIdx];
            m_Set[nIdx] = insert;
        }

        insert.m_strName = strKey;

        // Each entry starts from its type's zero value. An eParamType with no case here leaves
        // m_Value null.
        switch (et)
        {
            case eParamType.Int:
                insert.m_Value = IParam.NewInt(0);
                break;

            case eParamType.Int64:
                insert.m_Value = IParam.NewInt64(0);
                break;

            case eParamType.Float:
                insert.m_Value = IParam.NewFLoat(0);
                break;

            case eParamType.String:
                insert.m_Value = IParam.NewString(string.Empty);
                break;

            case eParamType.Object:
                insert.m_Value = IParam.NewObject(null);
                break;
            default:
                insert.m_Value = null;
                break;
        }

        ++m_nCount;

        return insert;
    }



    private int m_nCount = 0;
    /// <summary>
    /// Resize uses this to build a table with a chosen bucket count. nSize must be positive,
    /// because lookups take the hash modulo the array length.
    /// </summary>
    private CParamSet(int nSize) { m_Set = new Node[nSize]; }

    private Node[] m_Set = null;

    /// <summary>
    /// Chain link for one entry. Name, value and callback list live together, so UnRegister drops
    /// the callbacks along with the value.
    /// </summary>
    private class Node
    {
        public Node m_Next = null;                          // 下一结点
        public IParam m_Value = null;                       // 数据
        public string m_strName = null;                     // 键值
        public List<OnPropertyChanged> m_CallBack = null;   // 数据改变回调
    }
    #endregion
}
