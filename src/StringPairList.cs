/*
 * Ordered list of StringPair entries, duplicates allowed, that HttpHelper reads by index to build
 * form fields. ToString joins the entries with a trailing semicolon: ("a","1") and ("b","2") give
 * "a 1;b 2;".
 */
using System.Collections.Generic;


public class StringPairList
{
	private List<StringPair> m_PairList = new List<StringPair>();

	public StringPairList ()
	{
		m_PairList = new List<StringPair> ();
	}

	public void Add(string first, string second)
	{
		m_PairList.Add (new StringPair (first, second));
	}

	public void Clear()
	{
		m_PairList.Clear ();
	}

	public StringPair this[int nIndex]
	{
		get { return m_PairList[nIndex]; }
	}

	public int Count
	{
		get { return m_PairList.Count; }
	}

	public override string ToString ()
	{
		string rtn = string.Empty;
		foreach (StringPair pair in m_PairList) {
			rtn += pair.First + " " + pair.Second + ";";
		}
		return rtn;
	}
}
