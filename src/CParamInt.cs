/*
 * IParam that holds one int, read and written through IntVal, and reports its type as Int.
 */
using UnityEngine;

public class CParamInt : IParam
{
	public static readonly int NULL = 0;	
	private int m_nVal = 0;

	public CParamInt ()
	{
	}

	public override int IntVal
	{
		get { return m_nVal; }
		set { m_nVal = value; }
	}
	
	public override eParamType ParamType
	{
		get { return eParamType.Int; }
	}
}
