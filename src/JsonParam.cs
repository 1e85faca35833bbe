/*
 * Wraps a LitJson JsonData object as a set of named arguments. Each Add stores a member or
 * overwrites one with the same name, and ToJson serializes the whole set. Floats are widened to
 * double before they are stored.
 */
using LitJson;

public class JsonParam
{
	private JsonData m_Args;
	
	public JsonParam()
	{
		m_Args = new JsonData();
	}
	
	public void Add(string first, int second)
	{
		m_Args[first] = second;
	}
	
	public void Add(string first, long second)
	{
		m_Args[first] = second;
	}
	
	public void Add(string first, float second)
	{
		m_Args[first] = (double)second;
	}
	
	public void Add(string first, string second)
	{
		m_Args[first] = second;
	}
	
	public void AddJson(string first, JsonData second)
	{
		m_Args[first] = second;
	}
	
	public void Clear()
	{
		m_Args.Clear();
	}
	
	public string ToJson()
	{
		return m_Args.ToJson();
	}
	
	public JsonData JsonData
	{
		get { return m_Args; }
	}
	
	public int Count {
		get { return m_Args.Count; }
	}
	
	public JsonData this[int nIndex]
	{
		get { return m_Args[nIndex]; }
	}
}
