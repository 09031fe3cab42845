// Stands in for NGUIRTLSupport (the outside plugin that reshapes right-to-left text such as Arabic
// for an NGUI label). The labels here print text as it is given, so the text is given back as it is.
public static class NGUIRTLSupport
{
	public static string Fix(string text, UILabel label)
	{
		return text;
	}
}
