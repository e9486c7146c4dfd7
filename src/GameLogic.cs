using UnityEngine;

/// <summary>
/// The logic of the level being played. paused is set while popups pause the game; the time
/// scale is GlobalLogic's.
/// </summary>
public abstract class GameLogicAbstract : MonoBehaviour
{
	public static bool paused;

	public float score;

	public static void Pause()
	{
		paused = true;
	}

	public static void Unpause()
	{
		paused = false;
	}

	public abstract void OnSpellBuy();

	public abstract void CastBooster(SpellKind spellKind);

	public abstract bool CanPopupsPauseGame();

	public abstract bool IsSpellAvailable(SpellKind spellKind);
}

/// <summary>
/// The game's level logic without the board play: it holds the score and takes booster casts.
/// </summary>
public class GameLogic : GameLogicAbstract
{
	public override void OnSpellBuy()
	{
		Debug.Log("Booster bought");
	}

	public override void CastBooster(SpellKind spellKind)
	{
		Debug.Log("Booster cast: " + spellKind);
	}

	public override bool CanPopupsPauseGame()
	{
		return true;
	}

	public override bool IsSpellAvailable(SpellKind spellKind)
	{
		return true;
	}
}

public static class WorldMapLogic
{
	public static bool paused;

	public static void Pause()
	{
		paused = true;
	}

	public static void Unpause()
	{
		paused = false;
	}
}

public static class MainMenuLogic
{
	public static bool paused;

	public static void Pause()
	{
		paused = true;
	}

	public static void Unpause()
	{
		paused = false;
	}
}
