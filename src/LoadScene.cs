/*
 * Starts the main scene's async load, then only waits one second before finishing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public static class LoadScene {

    public static IEnumerator Load() {
        SceneManager.LoadSceneAsync("MainSence");
        yield return new WaitForSeconds(1f);
    }
}
