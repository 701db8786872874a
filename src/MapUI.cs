/*
 * Runs a fast-travel map that holds the player still while it is open. Open shows the map, places
 * the Filly marker on the button named after the active scene and scrolls the map to it. Child
 * SelectEvent components move the marker on hover, and on selection they also scroll. Travel
 * starts a scene transition and closes the map; the Pause button closes it too.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUI : MonoBehaviour
{
    public Transform Filly;
    public Image MapImage;
    public Transform LeftAnchor;
    public Transform RightAnchor;

    public void Open()
    {
        gameObject.SetActive(true);
        MoveFillyToActiveScene();
        FocusAt(Filly.position);

        // Open sets Disable to 1000 and Close sets it back to -1.
        FindObjectOfType<PlatformingController>().Disable = 1000;
    }

    public void Travel(string destination)
    {
        SceneTransitionManager.Instance.StartTransition(destination, "goony");
        Close();
    }

    void Close()
    {
        gameObject.SetActive(false);
        FindObjectOfType<PlatformingController>().Disable = -1;
    }

    void Start()
    {
        var listeners = GetComponentsInChildren<SelectEvent>();
        foreach (var listener in listeners)
        {
            listener.OnSelectEvent.AddListener(OnSelect);
            listener.OnMouseOver.AddListener(OnMouseOver);
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("Pause"))
            Close();
    }

    void OnSelect(SelectEvent selectEvent)
    {
        Filly.position = selectEvent.transform.position;
        FocusAt(selectEvent.transform.position);
    }

    void OnMouseOver(SelectEvent selectEvent)
    {
        Filly.position = selectEvent.transform.position;
    }

    void MoveFillyToActiveScene()
    {
        var scene = SceneTransitionManager.Instance.activeScene;
        Debug.Log(scene);
        // A button whose GameObject name equals the active scene name marks the current location;
        // if none matches, a warning is logged and the first child button is used.
        foreach (var button in GetComponentsInChildren<Button>())
            if (button.name == scene)
            {
                Filly.position = button.transform.position;
                button.Select();
                return;
            }
        Debug.LogWarning("No fast travel here");
        var b = GetComponentInChildren<Button>();
        Filly.position = b.transform.position;
        b.Select();
    }

    void FocusAt(Vector3 position)
    {
        Debug.Log("Hi");
        var range = RightAnchor.position.x - LeftAnchor.position.x;
        // The result becomes the map's absolute x, not an offset. Worked: with anchors 8 apart,
        // range is 8; with the map at x 0 and the target at x 3, deltaX = 0 - 3 + 2 = -1, which is
        // inside the clamp of -4 to 4.
        var deltaX = MapImage.transform.position.x - position.x + range / 4;
        deltaX = Mathf.Clamp(deltaX, -range / 2, range / 2);
        var mapPosition = MapImage.transform.position;
        mapPosition.x = deltaX;
        MapImage.transform.position = mapPosition;
    }
}
