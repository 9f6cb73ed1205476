/*
 * Shows a grab cursor while the left mouse button is held and the default cursor otherwise. Start
 * copies the inspector textures into static fields so the static setters can be called without an
 * instance; they use whatever the last started instance assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomCursor : MonoBehaviour
{
    [SerializeField] public Texture2D _defaultCursor;
    [SerializeField] public Texture2D _grabCursor;

    private static Texture2D defaultCursor;
    private static Texture2D grabCursor;

    void Start()
    {
        defaultCursor = _defaultCursor;
        grabCursor = _grabCursor;

        SetDefaultCursor();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            SetGrabCursor();
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            SetDefaultCursor();
        }
    }

    public static void SetDefaultCursor()
    {
        // Vector2.zero puts the click hotspot at the texture's top-left corner.
        Cursor.SetCursor(defaultCursor, Vector2.zero, CursorMode.Auto);
    }

    public static void SetGrabCursor()
    {
        Cursor.SetCursor(grabCursor, Vector2.zero, CursorMode.Auto);
    }
}
