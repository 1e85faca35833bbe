/*
 * IParam that holds one 64-bit integer through Int64Val and reports its type as Int64.
 */
using System;

public class CParamInt64 : IParam
{
	public static readonly Int64 NULL = 0;	
	private Int64 m_nVal = 0;
	
	public CParamInt64 ()
	{
	}
	
	public override Int64 Int64Val
	{
		get { return m_nVal; }
		set { m_nVal = value; }
	}
	
	public override eParamType ParamType
	{
		get { return eParamType.Int64; }
	}
}
