/*
 * Keeps a GUI element over a world object by projecting the target through the main camera to
 * screen space and back through the GUI camera each LateUpdate. Its children are hidden while the
 * target is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowWorldTarget : MonoBehaviour
{
	public Transform target;
    /// <summary>
    /// Makes SetActiveChildren run only when visibility changes.
    /// </summary>
    bool hidden;

	void LateUpdate()
	{
		if (target != null) 
		{
            if (target.gameObject.activeInHierarchy)
            {
                if (hidden)
                {
                    NGUITools.SetActiveChildren(gameObject, true);
                    hidden = false;
                }

                transform.position = GuiBase.GuiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(target.position));
            }
            else if (!hidden)
            {
                hidden = true;
                NGUITools.SetActiveChildren(gameObject, false);
            }
		}
	}
}
