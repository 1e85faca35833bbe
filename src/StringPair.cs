/// <summary>
/// A mutable pair of strings that HttpHelper sends as one form field name and its value.
/// </summary>
public class StringPair
{
	public string First = string.Empty;
	public string Second = string.Empty;
	
	public StringPair(string first, string second)
	{
		First = first;
		Second = second;
	}

	public override string ToString ()
	{
		return string.Format("First:{0} Second{1}", First, Second);
	}
}
