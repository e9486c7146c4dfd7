/*
 * Holds the set of PrefabConfig assets as a single list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabConfigList : MonoBehaviour
{
	public List<PrefabConfig> PrefabConfigs;
}
