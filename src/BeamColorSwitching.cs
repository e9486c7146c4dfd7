/*
 * Switches a beam's color by picking a sprite from the list and passing the same index to the
 * child Animator named anim.
 */
using System.Collections.Generic;
using UnityEngine;


public class BeamColorSwitching : MonoBehaviour
{
    public List<Sprite> sprites;
    SpriteRenderer rend;
	
    // Use this for initialization
    void Awake()
    {
        rend = GetComponent <SpriteRenderer>();
    }

    public void SwitchSprite(int index)
    {
        rend.sprite = sprites[index];
        transform.FindChild("anim").GetComponent<Animator>().SetInteger("color", index);
    }
}
