/*
 * Button handlers for a quit dialog: confirm quits the application, and cancel only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPanel : MonoBehaviour
{
    public void SureClick()
    {
        Application.Quit();
    }

    public void CancleClick()
    {
        this.gameObject.SetActive(false);
    }
}
