/// <summary>
/// Lazily created singleton holding the level of detail the game runs at.
/// </summary>
public class LodManager
{
	private static LodManager instance;

	public LodLevel lodLevel = LodLevel.High;

	public static LodManager Instance
	{
		get
		{
			if (instance == null)
				instance = new LodManager();

			return instance;
		}
	}
}
