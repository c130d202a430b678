/*
 * Saved game data holding a damage value that starts at 1.
 */
using ZALVALIX;

public class GameData : Serializable<GameData>
{
	public int dame = 1;
}
