/*
 * IParam that holds one float, read and written through FloatVal, and reports its type as Float.
 */
using UnityEngine;

public class CParamFloat : IParam
{
	public static readonly float NULL = 0.0f;
	private float m_fVal = 0.0f;

	public CParamFloat ()
	{
	}
	
	public override float FloatVal
	{
		get { return m_fVal; }
		set { m_fVal = value; }
	}
	
	public override eParamType ParamType
	{
		get { return eParamType.Float; }
	}
}
