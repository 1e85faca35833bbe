/*
 * Keeps an ordered list of typed IParam values built by chained Add calls, each of which returns
 * the list itself. Getters given an out-of-range index return the matching class's NULL default
 * instead of throwing. Setters return false when the index is out of range or the stored type
 * differs, so an entry never changes type in place. AddParamList and Clone copy entries by reading
 * each type and re-adding the value through the Add methods.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class CParamList :IParamList , IEnumerable<IParam>
{
	private List<IParam> m_ParamList;

	/// <summary>
	/// Walks the live list by index, starting before the first element, so adding or removing
	/// entries during enumeration changes what it yields and raises no exception.
	/// </summary>
	private class CEnumrator : IEnumerator<IParam>
	{
		private List<IParam> m_ParamList;
	
		public CEnumrator(List<IParam> list)
		{
			m_ParamList = list;
		}
		
		public IParam Current {
			get { return m_ParamList[m_nEnumIdx]; }
		}
		
		public void Dispose () {}
		
		object IEnumerator.Current {
			get { return this.Current; }
		}
		
		private int m_nEnumIdx = -1;
		
		public void Reset ()
		{
			m_nEnumIdx = -1;
		}
		
		public bool MoveNext ()
		{
			// Pre-increments and then compares: with 2 entries the index goes from -1 to 0 (true),
			// to 1 (true) and to 2 (false).
			return (++m_nEnumIdx != m_ParamList.Count);
		}
	}
	
	public CParamList()
	{
		m_ParamList = new List<IParam>(8);
	}

	/// <summary>
	/// A single shared static instance; any Add on it is seen by every holder of NULL.
	/// </summary>
	public static readonly IParamList NULL = new CParamList();
	
	System.Collections.IEnumerator IEnumerable.GetEnumerator()
	{
		return new CParamList.CEnumrator(m_ParamList);
	}
	
	IEnumerator<IParam> IEnumerable<IParam>.GetEnumerator()
	{
		return new CParamList.CEnumrator(m_ParamList);
	}
	
	public IParamList AddInt(int nVal)
	{
		m_ParamList.Add(IParam.NewInt(nVal));
		return this;
	}
	
	public IParamList AddInt64(Int64 nVal)
	{
		m_ParamList.Add(IParam.NewInt64(nVal));
		return this;
	}
	
	public IParamList AddFloat(float fVal)
	{
		m_ParamList.Add(IParam.NewFLoat(fVal));
		return this;
	}
	
	public IParamList AddString(string str)
	{
		m_ParamList.Add(IParam.NewString(str));
		return this;
	}
	
	public IParamList AddObject(object obj)
	{
		m_ParamList.Add(IParam.NewObject(obj));
		return this;
	}
	
	public IParamList AddParamList(IParamList pl)
	{
		// n is read once before the loop, so passing this list to itself appends one copy of its
		// original entries. Entries whose type matches no case, such as Invalid, are skipped.
		int i = 0, n = pl.Count;
		while (i != n)
		{
			switch (pl.GetParamType(i))
			{
			case eParamType.Int:		AddInt(pl.GetInt(i));		break;
			case eParamType.Int64:		AddInt64(pl.GetInt64(i));	break;
			case eParamType.Float:		AddFloat(pl.GetFloat(i));	break;
			case eParamType.String:		AddString(pl.GetString(i));	break;
			case eParamType.Object:		AddObject(pl.GetObject(i));	break;
			}
			++i;			
		}
		return this;
	}
	
	public int GetInt(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			// For a bad index the result is 0, the same as a stored 0, so callers can't tell the
			// two apart from the value alone.
			return CParamInt.NULL;
		}
		return param.IntVal;
	}
	
	public Int64 GetInt64(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return CParamInt64.NULL;
		}
		return param.Int64Val;
	}
	
	public float GetFloat(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return CParamFloat.NULL;
		}
		return param.FloatVal;
	}
	
	public string GetString(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return CParamString.NULL;
		}
		return param.StringVal;
	}
	
	public object GetObject(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return CParamObject.NULL;
		}
		return param.ObjectVal;
	}
	
	public bool SetInt(int nIdx, int nVal)
	{
		// Both checks must pass: SetInt on a Float entry returns false and leaves that entry
		// unchanged.
		IParam param = GetParam (nIdx);
		if (null == param) {
			return false;
		}
		if (param.ParamType != eParamType.Int) {
			return false;
		}
		param.IntVal = nVal;
		return true;
	}
	
	public bool SetInt64(int nIdx, Int64 nVal)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return false;
		}
		if (param.ParamType != eParamType.Int64)
		{
			return false;
		}
		param.Int64Val = nVal;
		return true;
	}
	
	public bool SetFloat(int nIdx, float fVal)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return false;
		}
		if (param.ParamType != eParamType.Float)
		{
			return false;
		}
		param.FloatVal = fVal;
		return true;
	}
	
	public bool SetString(int nIdx, string strVal)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return false;
		}
		if (param.ParamType != eParamType.String)
		{
			return false;
		}
		param.StringVal = strVal;
		return true;
	}
	
	public bool SetObject(int nIdx, object objVal)
	{
		IParam param = GetParam (nIdx);
		if (null == param) {
			return false;
		}
		if (param.ParamType != eParamType.Object) {
			return false;
		}
		param.ObjectVal = objVal;
		return true;
	}

	public eParamType GetParamType(int nIdx)
	{
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			// Invalid marks an out-of-range index.
			return eParamType.Invalid;
		}
		return param.ParamType;
	}

	public bool RemoveAt(int nIdx)
	{
		// Checking through GetParam first returns false for a bad index instead of letting
		// List.RemoveAt throw; later entries shift down by one.
		IParam param = GetParam(nIdx);
		if (null == param)
		{
			return false;
		}
		m_ParamList.RemoveAt(nIdx);
		return true;
	}
	
	public void Clear()
	{
		m_ParamList.Clear();
	}
	
	public IParamList Clone()
	{
		// Builds new entries through the Add methods instead of sharing this list's IParam
		// objects, so a later Set on either list leaves the other unchanged.
		IParamList newList = new CParamList();
		foreach (IParam param in m_ParamList)
		{
			switch (param.ParamType) {
			case eParamType.Int:		newList.AddInt(param.IntVal);		break;
			case eParamType.Int64:		newList.AddInt64(param.Int64Val);	break;
			case eParamType.Float:		newList.AddFloat(param.FloatVal);	break;
			case eParamType.String:		newList.AddString(param.StringVal); break;
			case eParamType.Object:		newList.AddObject(param.ObjectVal); break;
			}
		}
		return newList;
	}

	private IParam GetParam(int nIdx)
	{
		// This is the only bounds check used by the getters, the setters, GetParamType and
		// RemoveAt.
		if (nIdx < 0 || nIdx >= Count) {
			return null;
		}
		return m_ParamList[nIdx];
	}
	
	public int Count
	{
		get { return m_ParamList.Count; }
	}

	public IParam this[int index]
	{
		// Unlike the Get methods, the indexer does no bounds check, so List throws
		// ArgumentOutOfRangeException for a bad index.
		get { return m_ParamList[index]; }
	}
}
