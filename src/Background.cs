/*
 * Moves a background layer for a parallax effect relative to the main camera. Init records the
 * layer's start position and measures its renderers' combined bounds. Each LateUpdate sets x, and
 * y when VerticalMovement is on, to the start position plus the camera's distance from it times
 * scale. GetTilePercent measures how far the camera has crossed the band where the layer is seen;
 * that value drives an optional lens flare's brightness. Disabling puts the layer back at its
 * recorded local position.
 */
using System;
using UnityEngine;


public class Background : MonoBehaviour
{
    bool reinit = false;

    /// <summary>
    /// Parallax factor: 0 keeps the layer fixed and 1 moves it with the camera. For example, scale
    /// 0.5, start x 10, offset 0 and camera x 20 give (20 - 10) * 0.5 + 10 = 15.
    /// </summary>
    public float scale = 0;

    /// <summary>
    /// While true, the layer moves only when the camera is within its band; only MouseReact sets it
    /// to false.
    /// </summary>
    bool LocalCamera = true;
    public bool VerticalMovement = false;
    public bool MouseReact = false;

    public LensFlare flare = null;

    Vector3 cameraAbsPosition;
    Vector3 initialTileAbsPosition;
    Vector3 initialTileLocalPosition;
    Vector3 offset;
    
    void Destroy()
    {
    }


    public Camera cam;
    void Awake ()
    {
        cam = Camera.main;
    }

    void Start()
    {
        Init();
    }
	
    Bounds combinedBounds;

    public void SetBounds()
    {
        combinedBounds = new Bounds();
        // Starts from the first renderer on this object or its children, then grows to include
        // every child renderer except this object's own. With no renderer the bounds stay empty at
        // the origin.
        Renderer render = transform.GetComponentInChildren<Renderer>();
        if (render != null)
        {
            combinedBounds = render.bounds;
            Renderer[] rs = transform.GetComponentsInChildren<Renderer>();
            if (rs.Length > 0)
            {
                foreach (Renderer r in rs)
                {
                    if (r != GetComponent<Renderer>())
                    {
                        combinedBounds.Encapsulate(r.bounds);
                    }
                }
            }
            else
            {
                Debug.Log("No renderers found!", gameObject);
            }
        }
    }

    /// <summary>
    /// Draws the measured bounds, then a second box whose width comes from scale, placed relative
    /// to the start position; e.g. scale -1 gives a width of size / 2.
    /// </summary>
    void Gizmo()
    {
        SetCollider();

        
        Gizmos.color = new Color(1f, 1f, 1f, 0.3f);

        Vector3 v = Vector3.one;
        v.x = combinedBounds.size.x;
        v.y = combinedBounds.size.y;
        v.z = combinedBounds.size.z;

        Gizmos.DrawWireCube(combinedBounds.center, v);

        if (scale > 0)
        {
            if (scale == 1)
            {
                Gizmos.color = Color.red;
                v.x = combinedBounds.size.x * 10000;
            }
            else
            if (scale > 1)
            {
                Gizmos.color = Color.yellow;
                v.x = combinedBounds.size.x / (scale - 1);
            }
            else
            {
                Gizmos.color = Color.blue;
                v.x = combinedBounds.size.x / (scale - 1);
            }
        }
        else
        {
            v.x = combinedBounds.size.x / (1 - scale);
            Gizmos.color = Color.green;
        }
        Gizmos.DrawWireCube(combinedBounds.center + (initialTileAbsPosition - transform.position), v);
    }

    

    void OnDrawGizmos()
    {
    }

    void OnDrawGizmosSelected()
    {
        Gizmo();
    }


    public void SetCollider()
    {
        SetBounds();
        // Distance from the pivot to the bounds centre, so parallax and the band borders measure
        // from the visual centre.
        offset = new Vector3(combinedBounds.center.x - gameObject.transform.position.x, combinedBounds.center.y - gameObject.transform.position.y, combinedBounds.center.z - gameObject.transform.position.z);
    }
    
    public float GetWidth()
    {   
        return combinedBounds.size.x;
    }
    
    public float GetXOffset()
    {
        return offset.x;
    }
    public float GetYOffset()
    {
        return offset.y;
    }
	
    void OnEnable ()
	{
		// Re-records the start position each time the layer is enabled.
		Init();
    }

    // Back to its first place, so the next Init records that place and not the moved one.
    void OnDisable ()
    {
        Revert();
    }

    internal void EditorUpdate()
    {
        LateUpdate();
    }

    void LateUpdate()
    {
        if (reinit)
        {
            Init();
            reinit = false;
        }

        if (cam == null)
        {
            cam = Camera.main;
        }

        
        // The null check above picks up a main camera that was missing at Awake.
        cameraAbsPosition = cam.transform.position;

        if (MouseReact)
        {
            LocalCamera = false;
            Vector3 mPos = Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Debug.Log(mPos);
            cameraAbsPosition = cam.ScreenToWorldPoint(mPos);
            cameraAbsPosition = mPos;
        }

        // Reset every frame; GetTilePercent sets it to 1 while the camera is inside the band.
        localCameraKoef = 0;
        donePercent = GetTilePercent();


        if (LocalCamera)
        {
            if (IsTileVisible())
            {
                localCameraKoef = 1;
            }
        }
        else
        {
            localCameraKoef = 1;
        }    

        float yPos = initialTileAbsPosition.y;

        if (VerticalMovement)
        {
            // Same formula as the x position below, applied on the y axis.
            yPos = (cameraAbsPosition.y - initialTileAbsPosition.y - GetYOffset()) * (scale * localCameraKoef) + initialTileAbsPosition.y;
        }


        if (flare != null)
        {
            // Brightest at the middle of the band: donePercent 0.5 gives 1, 0 or 1 give 0, and
            // 0.25 gives 0.5.
            flare.brightness = 1 - Math.Abs(donePercent - 0.5f) * 2;
        }

        SetPosition(new Vector3(
            (cameraAbsPosition.x - initialTileAbsPosition.x - GetXOffset()) * (scale * localCameraKoef) + initialTileAbsPosition.x,
                yPos
            , initialTileAbsPosition.z));        
    }

    /// <summary>
    /// 1 when the layer should move this frame; 0 pins it to its start position.
    /// </summary>
    private float localCameraKoef;
    /// <summary>
    /// Kept between frames. When the camera sits exactly on a border, no branch in GetTilePercent
    /// assigns it.
    /// </summary>
    private float donePercent;

	bool IsTileVisible()
	{
		return donePercent > 0f && donePercent < 1f;
	}

    /// <summary>
    /// The band spans the layer's width plus one camera width, centred on its start position plus
    /// offset. For example, left -15, right 15 and camera x 0 give 1 - 15 / 30 = 0.5.
    /// </summary>
    private float GetTilePercent()
    {
        float cameraWidth = UIUtils.GetCameraWidth();
        float tileLeftBorder = GetTileLeftBorder(cameraWidth);
        float tileRightBorder = GetTileRightBorder(cameraWidth);
        if (tileLeftBorder > cameraAbsPosition.x)
        {
            donePercent = 0;
        }
        if (tileRightBorder < cameraAbsPosition.x)
        {
            donePercent = 1;
        }

        if (tileLeftBorder < cameraAbsPosition.x && cameraAbsPosition.x < tileRightBorder)
        {
            localCameraKoef = 1;
            donePercent = 1 - (tileRightBorder - cameraAbsPosition.x) / (tileRightBorder - tileLeftBorder);
        }

        return donePercent;
    }

    private float GetBackgroundRightBorder(float cameraWidth)
    {
         return initialTileAbsPosition.x + GetWidth() / 2f + GetXOffset() + cameraWidth / 2f;
    }

    private float GetBackgroundLeftBorder(float cameraWidth)
    {
        return initialTileAbsPosition.x - GetWidth() / 2f + GetXOffset() - cameraWidth / 2f;
    }


    private float GetTileRightBorder(float cameraWidth)
    {
        return GetBackgroundRightBorder(cameraWidth);
    }
    private float GetTileLeftBorder(float cameraWidth)
    {
        return GetBackgroundLeftBorder(cameraWidth);
    }

    void SetPosition(Vector3 newPos)
    {
        transform.position = newPos;
    }

	public void Revert ()
	{
		transform.localPosition = initialTileLocalPosition;
        Debug.Log("Transform " + transform.name + " X:" + initialTileLocalPosition.x);
	}

	public void Init ()
	{
		// Records the world and local start positions; every parallax step and Revert work from
		// these.
		initialTileAbsPosition = transform.position;
		initialTileLocalPosition = transform.localPosition;
		cameraAbsPosition = Vector3.zero;

        if (!LocalCamera)
        {
            // Only when LocalCamera is off, any ancestor that also has a Background throws.
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                if (parent.GetComponent<Background>() != null)
                {
                    throw new Exception(string.Format("Nested background components in {0} and {1}", parent.name, name));
                }
            }
        }
        
		SetCollider ();
	}
}
