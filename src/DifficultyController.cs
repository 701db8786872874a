/*
 * Binds a UI toggle to the static EasyMode flag, which outlives this component; the toggle starts
 * from the flag without firing its listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyController : MonoBehaviour
{
    public Toggle HardEnemies;

    public static bool EasyMode;

    private void Start()
    {
        HardEnemies?.SetIsOnWithoutNotify(EasyMode);
        HardEnemies?.onValueChanged.AddListener((v) => EasyMode = v);
    }
}
