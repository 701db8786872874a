/*
 * Watches the keyboard for five typed words and runs an action when one is complete: POLM loads
 * the StageSelect scene, HELTH raises and refills the player's Health, OBAMA changes the game-over
 * text, MONE adds 9999 to MoneyCounter.Held, and TRAVEL opens the MapUI. Each word has its own
 * counter of matched letters. All five counters are checked independently every frame, so one
 * keypress can advance one word while resetting the others.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheatCodes : MonoBehaviour
{
    public TextMeshProUGUI gameoverText;
    int polm;
    int helth;
    int obama;
    int mone;
    int travel;

    private void Update()
    {
        // A key that is not the next letter sends the counter back to zero, and that key does not
        // count as a new start. Typing P, P, O leaves the counter at 0, not 1, because the second
        // P is read as a wrong key.
        if (polm == 0 && Input.GetKeyDown(KeyCode.P))
        {
            polm++;
        }
        else if (polm == 1 && Input.GetKeyDown(KeyCode.O))
        {
            polm++;
        }
        else if (polm == 2 && Input.GetKeyDown(KeyCode.L))
        {
            polm++;
        }
        else if (polm == 3 && Input.GetKeyDown(KeyCode.M))
        {
            // The counter stays at 3 after the match, so pressing M again reloads the scene; any
            // other key resets it.
            StageSelect();
        }
        else if (Input.anyKeyDown)
        {
            polm = 0;
        }

        if (helth == 0 && Input.GetKeyDown(KeyCode.H))
        {
            helth++;
        }
        else if (helth == 1 && Input.GetKeyDown(KeyCode.E))
        {
            helth++;
        }
        else if (helth == 2 && Input.GetKeyDown(KeyCode.L))
        {
            helth++;
        }
        else if (helth == 3 && Input.GetKeyDown(KeyCode.T))
        {
            helth++;
        }
        else if (helth == 4 && Input.GetKeyDown(KeyCode.H))
        {
            GodMode();
        }
        else if (Input.anyKeyDown)
        {
            helth = 0;
        }

        if (obama == 0 && Input.GetKeyDown(KeyCode.O))
        {
            obama++;
        }
        else if (obama == 1 && Input.GetKeyDown(KeyCode.B))
        {
            obama++;
        }
        else if (obama == 2 && Input.GetKeyDown(KeyCode.A))
        {
            obama++;
        }
        else if (obama == 3 && Input.GetKeyDown(KeyCode.M))
        {
            obama++;
        }
        else if (obama == 4 && Input.GetKeyDown(KeyCode.A))
        {
            ThanksObama();
        }
        else if (Input.anyKeyDown)
        {
            obama = 0;
        }

        if (mone == 0 && Input.GetKeyDown(KeyCode.M))
        {
            mone++;
        }
        else if (mone == 1 && Input.GetKeyDown(KeyCode.O))
        {
            mone++;
        }
        else if (mone == 2 && Input.GetKeyDown(KeyCode.N))
        {
            mone++;
        }
        else if (mone == 3 && Input.GetKeyDown(KeyCode.E))
        {
            // The counter stays at 3 here, so each further press of E adds another 9999.
            MoneyCounter.Held += 9999;
        }
        else if (Input.anyKeyDown)
        {
            mone = 0;
        }

        if (travel == 0 && Input.GetKeyDown(KeyCode.T))
        {
            travel++;
        }
        else if (travel == 1 && Input.GetKeyDown(KeyCode.R))
        {
            travel++;
        }
        else if (travel == 2 && Input.GetKeyDown(KeyCode.A))
        {
            travel++;
        }
        else if (travel == 3 && Input.GetKeyDown(KeyCode.V))
        {
            travel++;
        }
        else if (travel == 4 && Input.GetKeyDown(KeyCode.E))
        {
            travel++;
        }
        else if (travel == 5 && Input.GetKeyDown(KeyCode.L))
        {
            Travel();
        }
        else if (Input.anyKeyDown)
        {
            travel = 0;

        }
    }

    void StageSelect()
    {
        SceneManager.LoadScene("StageSelect");
    }

    void GodMode()
    {
        // Expects the scene to have a PlatformingController carrying a Health component.
        var player = FindObjectOfType<PlatformingController>();

        var hp = player.GetComponent<Health>();
        hp.bonusHealth = 20;
        // The bonus is set and refreshed before Heal(999) runs, so the heal is applied with the
        // new bonus already in place.
        hp.RefreshBonusHealth();
        hp.Heal(999);
    }

    void ThanksObama()
    {
        gameoverText.text = "thanks obama";
    }

    void Travel()
    {
        // Passing true lets FindObjectOfType also return an inactive MapUI, so a hidden map can
        // still be found and opened.
        FindObjectOfType<MapUI>(true).Open();
    }
}
