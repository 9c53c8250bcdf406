using System.Collections.Generic;
using UnityEngine;

namespace CS.BRATALIN.Draw
{
    // DrawLineRenderer.doneDraw: the closed outline's points.
    public delegate void Handler(List<Vector3> points);
}
