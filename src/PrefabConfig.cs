/*
 * Lists the popups, dialog face textures, music tracks and versus images the game uses. It also
 * runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PrefabConfig : MonoBehaviour
{
	public List<IngamePopup> Popups;

	public List<Texture2D> DialogFaces;

	public List<MusicConfig> MusicTracks;

	public List<MonsterTextureAlternative> VersusImages;

	public List<MonsterTextureAlternative> SmallVersusImages;
}
