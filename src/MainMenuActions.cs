using UnityEngine;

/// <summary>
/// Button handlers for the main menu.
/// </summary>
public class MainMenuActions : MonoBehaviour {
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void NewGame()
    {
        // Loads the scene by the name "Gameplay", which must be in the build.
        Application.LoadLevel("Gameplay");
    }

    public void Exit()
    {
        Application.Quit();
    }

}
