/*
 * At Start, fills a label with the text asset loaded from Resources at "Jy/Help".
 */
using UnityEngine;

public class HelpText : MonoBehaviour {
    private TextAsset asset;
    public UILabel labelText;

	// Use this for initialization
	void Start () {
        asset = Resources.Load("Jy/Help") as TextAsset;
        labelText.text = asset.text;
    }
}
