/*
 * Draws full-screen green guide lines in screen pixels after the camera it is attached to renders:
 * a vertical line through inputPos.x when vertical is set, and a horizontal one through inputPos.y
 * when level is set.
 */
using UnityEngine;

public class DrawSubline : MonoBehaviour {
    private Material mateLine;
    public Vector3 inputPos;
    public bool vertical;
    public bool level;

    void Awake() {
        mateLine = new Material(Shader.Find("Sprites/Default"));
        mateLine.hideFlags = HideFlags.HideAndDontSave;
        mateLine.shader.hideFlags = HideFlags.HideAndDontSave;
    }
    void OnPostRender()
    {
        // A zero inputPos is treated as unset, so nothing is drawn until a position is assigned.
        if(inputPos == Vector3.zero){
            return;
        }
        GL.PushMatrix();
        mateLine.SetPass(0);
        GL.LoadPixelMatrix();
        GL.Begin(GL.LINES);
        GL.Color(Color.green);
        if(vertical){
            GL.Vertex(new Vector3(inputPos.x,0,0));
            GL.Vertex(new Vector3(inputPos.x, Screen.height, 0));
        }


        if (level)
        {
            GL.Vertex(new Vector3(0, inputPos.y, 0));
            GL.Vertex(new Vector3(Screen.width, inputPos.y, 0));
        }

        GL.End();
        GL.PopMatrix();
    }
}
