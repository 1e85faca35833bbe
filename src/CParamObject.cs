using System;

class CParamObject : IParam
{
	/// <summary>
	/// Matches the initial m_ObjVal, so an unset instance reads as NULL.
	/// </summary>
	public static readonly object NULL = null;
	private object m_ObjVal = null;
	
	public CParamObject()
	{
	}

	public override object ObjectVal
	{
		get { return m_ObjVal; }
		set { m_ObjVal = value; }
	}
	
	public override eParamType ParamType
	{
		get { return eParamType.Object; }
	}
}
