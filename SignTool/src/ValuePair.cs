/// <summary>
/// Immutable pair of two integers, set once in the constructor and exposed read-only.
/// </summary>
internal class ValuePair
{
	private int hdcPtr;

	private int propBag;

	internal ValuePair(int objectPtr, int objectPropertyBag)
	{
		hdcPtr = objectPtr;
		propBag = objectPropertyBag;
	}

	internal int HdcPtr => hdcPtr;

	internal int PropertyBag => propBag;
}
