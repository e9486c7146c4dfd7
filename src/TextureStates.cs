/*
 * Swaps a UITexture's texture by state: Active shows active, Passive shows passive, any other
 * state shows normal, optionally resized pixel-perfect. The state is kept even without a texture.
 */
using UnityEngine;

/// <summary>
/// Shows one of three textures by widget state.
/// </summary>
public class TextureStates : MonoBehaviour
{
    public UITexture texture;
    public Texture2D normal;
    public Texture2D active;
    public Texture2D passive;
    public WidgetState state;

    public void SetState(WidgetState newState, bool pixelPerfect)
    {
        state = newState;
        if (texture == null)
        {
            return;
        }
        texture.mainTexture = newState == WidgetState.Active ? active : newState == WidgetState.Passive ? passive : normal;
        if (pixelPerfect)
        {
            texture.MakePixelPerfect();
        }
    }
}
