/*
 * Holds a scene name that can be changed at runtime and loads that scene by name. Exit quits the
 * built player and has no effect in the editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesM : MonoBehaviour
{
    public string nextScene;

    public void ChangeSceneName(string scene){
        nextScene = scene;
    }

    public void SwitchScene(){
        SceneManager.LoadScene(nextScene);
    }

    public void Exit(){
        Application.Quit();
    }

}
