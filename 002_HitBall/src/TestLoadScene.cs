/*
 * Holds a scene name field; its constructor and Start do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestLoadScene
{
    string sceneName;

    public TestLoadScene(GameObject obj) {
    }

    void Start () {
    }

}
