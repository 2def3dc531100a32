/*
 * Moves a background layer with parallax against the main camera. Init records the starting
 * position and the combined bounds of the child renderers. Each LateUpdate places the layer at its
 * start plus the camera's horizontal offset (and optionally vertical) times scale. In local camera
 * mode this happens only while the camera is over the layer's span, widened by half a camera width
 * on each side; otherwise the layer returns to its start. The same progress drives an optional
 * lens flare's brightness.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
  /// <summary>
  /// Only MouseReact turns this off; after that the layer follows the camera everywhere.
  /// </summary>
  private bool LocalCamera = true;
  private bool reinit = false;

  /// <summary>
  /// Parallax factor: 0 keeps the layer fixed, 1 moves it with the camera, and 0.5 moves it half as
  /// far.
  /// </summary>
  public float scale = 0;
  public bool VerticalMovement = false;
  public bool MouseReact = false;

  public LensFlare flare;

  Vector3 cameraAbsPosition;
  Vector3 initialTileAbsPosition;
  Vector3 initialTileLocalPosition;
  /// <summary>
  /// Distance from the object's position to its bounds' center, subtracted from the camera offset
  /// so the layer is centered when the camera is over that center.
  /// </summary>
  private Vector3 offset = new Vector3();

  public Camera cam;
  private Bounds combinedBounds;

  float localCameraKoef = 0;
  float donePercent = 0;

  void Destroy()
  {
  }

  void Awake()
  {
    cam = Camera.main;
  }

  void Start()
  {
    Init();
  }

  public void SetBounds()
  {
    combinedBounds = new Bounds();
    Renderer r = transform.GetComponentInChildren<Renderer>();
    if (r != null)
    {
      combinedBounds = r.bounds;
      Renderer[] renders = transform.GetComponentsInChildren<Renderer>();
      if (renders.Length > 0)
      {
        foreach (Renderer render in renders)
        {
          // Skips the object's own renderer; encapsulating the first child renderer again changes
          // nothing.
          if (render != GetComponent<Renderer>())
          {
            combinedBounds.Encapsulate(render.bounds);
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
  /// Editor aid that draws the bounds plus a second box whose width is scaled by the parallax
  /// factor and colored by its range.
  /// </summary>
  void Gizmo()
  {

    SetCollider();
    Gizmos.color = new Color(1, 1, 1, 0.3f);

    Vector3 sz = Vector3.one;
    sz.x = combinedBounds.size.x;
    sz.y = combinedBounds.size.y;
    sz.z = combinedBounds.size.z;
    Gizmos.DrawWireCube(combinedBounds.center, sz);

    if (scale > 0)
    {
      if (scale == 1)
      {
        Gizmos.color = Color.red;
        sz.x = combinedBounds.size.x * 10000;
      }
      else if (scale > 1)
      {
        Gizmos.color = Color.yellow;
        sz.x = combinedBounds.size.x / (scale - 1);
      }
      else
      {
        Gizmos.color = Color.blue;
        sz.x = combinedBounds.size.x / (scale - 1);
      }
    }
    else
    {
      sz.x = combinedBounds.size.x / (1 - scale);
      Gizmos.color = Color.green;
    }
    Gizmos.DrawWireCube(combinedBounds.center + (initialTileAbsPosition - transform.position), sz);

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
    offset = combinedBounds.center - gameObject.transform.position;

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

  void OnEnable()
  {
    Init();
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
    cameraAbsPosition = cam.transform.position;
    if (MouseReact)
    {
      LocalCamera = false;
      // Measures the mouse from the screen center before converting to world space.
      Vector3 mousePos = Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
      Debug.Log(mousePos);
      cameraAbsPosition = cam.ScreenToWorldPoint(mousePos);
    }

    localCameraKoef = 0;

    donePercent = GetTilePercent();

    if (LocalCamera == true)
    {
      // Outside the span the factor stays 0, so the layer snaps back to its initial position.
      if (IsTileVisible())
      {
        localCameraKoef = 1;
      }
    }
    else
    {
      localCameraKoef = 1;
    }
    float vPos = initialTileAbsPosition.y;
    if (VerticalMovement)
    {
      vPos = (cameraAbsPosition.y -
        initialTileAbsPosition.y -
        GetYOffset()) * (scale * localCameraKoef) +
        initialTileAbsPosition.y;
    }
    if (flare != null)
    {
      // Brightness peaks at 1 halfway across the span and falls to 0 at both ends; progress 0.25
      // gives 0.5.
      flare.brightness = 1 - System.Math.Abs(donePercent - .5f) * 2;
    }
    // For example, scale 0.5, initial x 0, offset 0 and camera x 10 put the layer at x 5.
    SetPosition(new Vector3((cameraAbsPosition.x -
      initialTileAbsPosition.x -
      GetXOffset()) * (scale * localCameraKoef) +
      initialTileAbsPosition.x, vPos,
    initialTileAbsPosition.z));
  }

  bool IsTileVisible()
  {
    return (donePercent > 0 && donePercent < 1);
  }

  /// <summary>
  /// Camera progress across the span, from 0 at the left border to 1 at the right; borders -15 and
  /// 15 with the camera at 0 give 0.5. With the camera exactly on a border no branch runs, and the
  /// previous value is kept.
  /// </summary>
  float GetTilePercent()
  {
    float screenWisth = UIUtils.GetCameraWidth();
    float TileLeftBorder = GetTileLeftBorder(screenWisth);
    float TileRightBorder = GetTileRightBorder(screenWisth);
    if (TileLeftBorder > cameraAbsPosition.x)
    {
      donePercent = 0;
    }

    if (TileRightBorder < cameraAbsPosition.x)
    {
      donePercent = 1;
    }


    if (TileLeftBorder < cameraAbsPosition.x &&
     cameraAbsPosition.x < TileRightBorder)
    {
      localCameraKoef = 1;

      donePercent = 1 - (TileRightBorder -
        cameraAbsPosition.x) / (TileRightBorder -
          TileLeftBorder);
    }

    return donePercent;

  }
  /// <summary>
  /// Span edges sit half a camera width beyond the bounds, so progress starts when the camera's
  /// right edge reaches the layer's left edge.
  /// </summary>
  private float GetBackgroundRightBorder(float cameraWidth)
  {
    return initialTileAbsPosition.x + GetWidth() / 2 + GetXOffset() + cameraWidth / 2;
  }
  private float GetBackgroundLeftBorder(float cameraWidth)
  {
    return initialTileAbsPosition.x - GetWidth() / 2 + GetXOffset() - cameraWidth / 2;
  }
  private float GetTileRightBorder(float cameraWidth)
  {
    return GetBackgroundRightBorder(cameraWidth) + 0;
  }

  private float GetTileLeftBorder(float cameraWidth)
  {
    return GetBackgroundLeftBorder(cameraWidth) - 0;
  }

  void SetPosition(Vector3 newPos)
  {
    transform.position = newPos;
  }

  public void Revert()
  {
    transform.localPosition = initialTileLocalPosition;
    Debug.Log("Transform " + transform.name + " X:" + initialTileLocalPosition.x);
  }

  /// <summary>
  /// Runs from Start and every OnEnable, so the reference position is re-recorded each time the
  /// object is enabled.
  /// </summary>
  public void Init()
  {
    initialTileAbsPosition = transform.position;
    initialTileLocalPosition = transform.localPosition;
    cameraAbsPosition = Vector3.zero;

    if (!LocalCamera)
    {
      Transform parent = transform.parent;
      while (parent != null)
      {
        if (parent.GetComponent<Background>() != null)
        {
          throw new System.Exception(string.Format("Nested background components in {0} and {1}", parent.name, name));
        }
        else
        {
          parent = parent.parent;
        }
      }
    }
    SetCollider();
  }

}
