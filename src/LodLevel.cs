/// <summary>
/// Level of detail, lowest first, so levels compare with &lt; and &gt;=.
/// </summary>
public enum LodLevel
{
	Low,
	Medium,
	High
}
