/*
 * Toggles a help text panel from a UI callback.
 */
using UnityEngine;

public class HelpManger : MonoBehaviour {
    public GameObject black;
    public GameObject helpTextBG;
    public void Hide() {
        // Flips the panel's active state, so it also shows the panel when it is hidden.
        helpTextBG.SetActive(!helpTextBG.activeSelf);
    }
}
