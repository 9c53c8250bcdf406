/*
 * Builds LineRenderer objects: each line gets its own GameObject, a new Sprites/Default material,
 * width 0.1 and no shadows. DrawLine makes a new two-point line on every call and hands its
 * GameObject to the caller. DrawSingleLine lazily creates one preview line and then reuses it
 * until DestrySingleLine removes it.
 */
using System;
using UnityEngine;

namespace CS.BRATALIN.Draw
{
   public class RendererLine

    {

        LineRenderer singleLine;
        float width = 0.1f;

        private LineRenderer CreateLine()
        {
          GameObject line= new GameObject();
            line.name = "VertexLine";
          // A separate material instance is made per line, which is why DestrySingleLine destroys
          // the preview's material as well.
          Material material = new Material(Shader.Find("Sprites/Default"));
          LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
          lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
          lineRenderer.receiveShadows = false;
         lineRenderer.material = material;
         lineRenderer.SetWidth(width, width);

         return lineRenderer;
        }

        /// <summary>
        /// 画线LineRenderer
        /// </summary>
        /// <param name="ponitA"></param>
        /// <param name="pointB"></param>
        public GameObject DrawLine(Vector3 ponitA, Vector3 pointB)
        {

            LineRenderer lineRenderer = CreateLine();
            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPositions(new Vector3[2] { ponitA, pointB });
            return lineRenderer.gameObject;

        }


        /// <summary>
        /// Repeated calls only move the two end points of the one preview line, so no new objects
        /// are created per frame.
        /// </summary>
        public void DrawSingleLine(Vector3 ponitA, Vector3 pointB)
        {
            if (singleLine == null)
            {
               singleLine= CreateLine();
            }
            singleLine.SetVertexCount(2);
            singleLine.SetPositions(new Vector3[2] { ponitA, pointB });
        }

        /// <summary>
        /// Only the preview line and its material are destroyed; edges from DrawLine are parented
        /// and owned by the caller.
        /// </summary>
        public void DestrySingleLine()
        {
            if (singleLine != null)
            {
                UnityEngine.Object.Destroy(singleLine.sharedMaterial);
                UnityEngine.Object.Destroy(singleLine.gameObject);
                singleLine = null;
            }
        }
    }
}
