// Stands in for NGUI's NGUIText (text layout helpers). Here only the Alignment values the labels use.
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}
