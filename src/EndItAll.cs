using UnityEngine;

public class EndItAll : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(GameMode.Current);
        if(GameMode.Current == GameMode.Mode.arcade){
            // Passing true also finds an ArcadeScoring on an inactive object. Other modes reload
            // scene 0.
            FindObjectOfType<ArcadeScoring>(true).CountScore();
        }
        else{
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
    }

}
