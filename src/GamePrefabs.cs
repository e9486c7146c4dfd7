using UnityEngine;

/// <summary>
/// The game's prefabs, reachable through instance once the object is awake.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
	public static GamePrefabs instance;

	void Awake()
	{
		instance = this;
	}
}
