/*
 * Toggles a delete mode over a set of save-file buttons. Entering it recolors their highlight and
 * selected states and passes the flag to each SaveFileInteract, while this label pulses along a
 * gradient. The mode resets to off whenever the object is enabled or any file button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileDeleteButton : MonoBehaviour
{
    bool deleteMode;

    public bool DeleteMode
    {

        get => deleteMode;
        set
        {
            deleteMode = value;
            // ColorBlock is a struct, so this copy of the first button's colors is edited and then
            // assigned to every button; fileButtons needs at least one entry.
            var colors = fileButtons[0].colors;
            colors.highlightedColor = deleteMode ? FileDeleteColor : FileDefaultColor;
            colors.selectedColor = deleteMode ? FileDeleteColor : FileDefaultColor;
            foreach (var f in fileButtons)
            {
                f.colors = colors;
                f.GetComponent<SaveFileInteract>().DeleteMode = value;

            }
        }
    }

    public TMPro.TextMeshProUGUI textMesh;

    public Gradient GlowColor;
    public Color DefaultColor;
    public Button[] fileButtons;
    public Color FileDeleteColor;
    public Color FileDefaultColor;
    private void OnEnable()
    {
        DeleteMode = false;
    }
    // Start is called before the first frame update
    void Start()
    {
        foreach (var b in fileButtons)
        {
            b.onClick.AddListener(() =>
            {
                DeleteMode = false;
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (DeleteMode)
        {
            // A triangle wave with a two-second period: t = 0 and t = 2 give 1, t = 1 gives 0, and
            // t = 0.5 gives 0.5.
            textMesh.color = GlowColor.Evaluate(Mathf.Abs(Time.timeSinceLevelLoad % 2 - 1));
        }
        else
        {
            textMesh.color = DefaultColor;
        }
    }
}
