/*
 * Forwards message calls to one CautionMessage, created on first use from a Resources prefab as a
 * child of the object named UI Root and then reused.
 */
using UnityEngine;
using CS.UI;

public class MessageTool {
    static CautionMessage caution;
    public static void Prompted(string messager)
    {
        load();
        caution.Play(messager);
    }

    public static void Begin()
    {
        load();
        caution.Begin();
    }

    public static void LastingRemind(string messager)
    {
        load();
        caution.Lasting(messager);
    }

    public static void End(float time = 1)
    {
        load();
        caution.End(time);
    }
    static void load()
    {
        // Unity's null check also catches a destroyed instance, which is then recreated.
        if (caution == null)
        {
            caution = NGUITools.AddChild(GameObject.Find("UI Root"),
                Resources.Load("BRATALIN/warningMessage") as GameObject).
                GetComponent<CS.UI.CautionMessage>();
        }
    }
}
