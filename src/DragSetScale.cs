/*
 * Builds a resize gizmo over a ceiling at a fixed height. It has four edge handles that drag along
 * one axis each, a free root handle, a filled rectangle mesh spanning the handles and a slightly
 * larger outline mesh under it. Creator must run first. After handles move, GetButtonPosition
 * rebuilds both meshes, recentres the root and handles, and resizes the root's collider. GetScale
 * and GetPosition report the rectangle's size and centre, IsSetPoint reports whether any handle
 * left its start, and EmtpyButton tears everything down so Creator can run again.
 */
using System.Collections.Generic;
using UnityEngine;
using CS.Data.Left;
using Drag = CS.Drag.Drag;
using DragDirection = CS.Drag.DragDirection;

public class DragSetScale:MonoBehaviour
{
    private GameObject buttonRoot;
    private GameObject plane;
    private GameObject contourPlane;
    private GameObject buttonPrefab;
    private DrawMesh drawMesh;
    private Material mateUp;
    private Material mateDown;
    /// <summary>
    /// Handles in fixed order: 0 at -x, 1 at +z, 2 at +x, 3 at -z. GetScale, ButtonAdapt and
    /// GetButtonPosition index them by that order.
    /// </summary>
    private List<GameObject> button = new List<GameObject>();
    /// <summary>
    /// The handles sit at heigth + 0.02, the root at + 0.01, the fill at heigth and the outline at
    /// - 0.01, so the layers never share a height.
    /// </summary>
    private float heigth = 4;
    private List<Vector3> startPosition = new List<Vector3>();
    private BoxCollider rootBox;

    public bool IsSetPoint
    {
        get
        {
            return IsSetPosition();
        }
    }

    public bool IsCreator
    {
        get
        {
            // UnityEngine.Object converts to bool, so this is false before Creator and after
            // buttonRoot is destroyed.
            return buttonRoot;
        }
    }

    private void Awake()
    {
        drawMesh = new DrawMesh();
        buttonPrefab = Resources.Load("BRATALIN/ButtonSetScale") as GameObject;
        mateUp = Resources.Load("BRATALIN/Material/ButtonSetScale") as Material;
        mateDown = Resources.Load("BRATALIN/Material/ButtonSetScaleDown") as Material;
    }
    public void Creator(GameObject ceiling, ProduceItemData data)
    {
        Vector3 scale = ceiling.transform.lossyScale;
        // Half extents in world units. A meshSize of (2, _, 3) with lossyScale (1, _, 2) gives
        // halfSize (1, 3), placing handles 1 from the centre along x and 3 along z.
        Vector2 halfSize = new Vector2(data.meshSize.x * scale.x, data.meshSize.z * scale.z);
        halfSize = halfSize / 2;
        

        Vector3[] pointArray = GetPointArray(ceiling.transform.position, halfSize);

        button = GetButton(pointArray);

        Vector3 position = ceiling.transform.position; 
        position.y = heigth + 0.01f;
        buttonRoot = CreatorButton(position, DragDirection.free);

        for (int i = 0; i < button.Count; i++)
        {
            button[i].transform.parent = buttonRoot.transform;
            // startPosition keeps each handle's start position by index, and IsSetPosition compares
            // against it, so its order must match button.
            startPosition.Add(button[i].transform.position);
        }

        GetButtonPosition();
        // rootBox is set after GetButtonPosition, so the SetBoxSize call inside it does nothing
        // here; the call below sizes the box.
        rootBox = buttonRoot.GetComponent<BoxCollider>();

        SetBoxSize();
    }

    private Vector3[] GetPointArray(Vector3 position,Vector2 size)
    {
        Vector3[] pointArray = new Vector3[4];
        // Each handle sits at the middle of its edge, on the centre's line along the other axis.
        pointArray[0] = new Vector3(position.x - size.x, heigth+0.02f, position.z);
        pointArray[1] = new Vector3(position.x, heigth + 0.02f, position.z + size.y);
        pointArray[2] = new Vector3(position.x + size.x, heigth + 0.02f, position.z);
        pointArray[3] = new Vector3(position.x, heigth + 0.02f, position.z - size.y);
        return pointArray;
    }

    private GameObject CraetorMesh(List<Vector3> point, DrawOrder order)
    {       
       GameObject obj = drawMesh.DrawPolygon(point, order, DrawAxial.LEVEL, mateUp);
       return obj;
    }

    private GameObject CreatorContourMesh(List<Vector3> point, DrawOrder order,float width)
    {
        List<Vector3> listPoint = new List<Vector3>();
        // Relies on SortPoint's corner order to push each corner outward by width in both x and z.
        Vector3 p = point[0];
        listPoint.Add(new Vector3(p.x - width, p.y - 0.01f, p.z + width));
        p = point[1];
        listPoint.Add(new Vector3(p.x + width, p.y - 0.01f, p.z + width));
        p = point[2];
        listPoint.Add(new Vector3(p.x + width, p.y - 0.01f, p.z - width));
        p = point[3];
        listPoint.Add(new Vector3(p.x - width, p.y - 0.01f, p.z - width));


        GameObject obj = drawMesh.DrawPolygon(listPoint, order, DrawAxial.LEVEL, mateDown);
        return obj;
    }

    private List<GameObject> GetButton(Vector3[] pointArray)
    {
        List<GameObject> ButtonArray = new List<GameObject>();
        ButtonArray.Add(CreatorButton(pointArray[0], DragDirection.leftRight));
        ButtonArray.Add(CreatorButton(pointArray[1], DragDirection.frontBack));
        ButtonArray.Add(CreatorButton(pointArray[2], DragDirection.leftRight));
        ButtonArray.Add(CreatorButton(pointArray[3], DragDirection.frontBack));

        return ButtonArray;
    }

    private GameObject CreatorButton(Vector3 position,DragDirection dragDir)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(buttonPrefab, position, Quaternion.identity);
        // The prefab must carry a Drag component; dragDir limits the axis that handle can move
        // along.
        obj.GetComponent<Drag>().dragDir = dragDir;
        obj.tag = SceneInfo.ceilingUI;
        return obj;
    }

    public Vector3 GetPosition()
    {
        return buttonRoot.transform.position;
    }

    public Vector2 GetScale()
    {
        // Width is the x gap between handles 0 and 2, and depth is the z gap between handles 1 and
        // 3. Handles at x -1 and 3 and z 2 and -2 give (4, 4). It needs four handles, so it fails
        // after EmtpyButton.
        return new Vector2(Mathf.Abs(button[0].transform.position.x - button[2].transform.position.x), Mathf.Abs(button[1].transform.position.z - button[3].transform.position.z));
    }

    public void GetButtonPosition()
    {        
        // contourPlane is created together with plane, so both are destroyed together.
        if (plane != null)
        {
            GameObject.Destroy(plane);
            GameObject.Destroy(contourPlane);
        }
        List<Vector3> polygon = new List<Vector3>();
        // Corners come from the x of handles 0 and 2 and the z of handles 1 and 3, so a handle
        // dragged past its opposite still gives a valid rectangle after SortPoint.
        polygon.Add(new Vector3(button[0].transform.position.x, heigth, button[1].transform.position.z));
        polygon.Add(new Vector3(button[2].transform.position.x, heigth, button[1].transform.position.z));
        polygon.Add(new Vector3(button[2].transform.position.x, heigth, button[3].transform.position.z));
        polygon.Add(new Vector3(button[0].transform.position.x, heigth, button[3].transform.position.z));

        polygon = SortPoint(polygon);

        plane = CraetorMesh(polygon, DrawOrder.Up);
        contourPlane = CreatorContourMesh(polygon, DrawOrder.Up, 0.03f);

        // The root is recentred before the planes, built where the handles are, are parented to
        // it, so they do not move with it. Each handle moves back to the midpoint of its edge, so
        // it stays centred after a drag along one axis.
        ButtonAdapt();
        plane.transform.parent = buttonRoot.transform;
        contourPlane.transform.parent = buttonRoot.transform;
        

        SetBoxSize();
    }

    private void ButtonAdapt()
    {
        Vector3 p1 = button[0].transform.position;
        Vector3 p2 = button[1].transform.position;
        Vector3 p3 = button[2].transform.position;
        Vector3 p4 = button[3].transform.position;

        // With p1.x -1, p3.x 3, p2.z 2 and p4.z -2, the root moves to (1, heigth + 0.01, 0),
        // handles 1 and 3 to x 1, and handles 0 and 2 to z 0.
        buttonRoot.transform.position = new Vector3((p1.x + p3.x) / 2, heigth +0.01f, (p2.z + p4.z) / 2);

        button[0].transform.position = new Vector3(p1.x, p1.y, (p2.z + p4.z) / 2);
        button[1].transform.position = new Vector3((p1.x + p3.x) / 2, p2.y, p2.z);
        button[2].transform.position = new Vector3(p3.x, p3.y, (p2.z + p4.z) / 2);
        button[3].transform.position = new Vector3((p1.x + p3.x) / 2, p4.y, p4.z);
    }

    private bool IsSetPosition()
    {
        for (int i = 0; i < button.Count; i++)
        {
            // startPosition is filled in Creator, so its entries line up with button by index.
            if (button[i].transform.position != startPosition[i])
            {
                return true;
            }
        }
        return false;
    }

    private List<Vector3> SortPoint(List<Vector3> point)
    {
        List<Vector3> validPoint = new List<Vector3>();

        // Despite their names, maxX and maxZ end up holding the smallest x and z, while minX and
        // minZ hold the largest.
        float maxX = point[0].x;
        float minX = maxX;
        float maxZ = point[0].z;
        float minZ = maxZ;

        for (int i=1;i< point.Count; i++)
        {
            if(point[i].x < maxX)
            {
                maxX = point[i].x;
            }
            if (point[i].x > minX)
            {
                minX = point[i].x;
            }

            if (point[i].z < maxZ)
            {
                maxZ = point[i].z;
            }

            if (point[i].z > minZ)
            {
                minZ = point[i].z;
            }
        }
        // Fixed order: (least x, most z), (most x, most z), (most x, least z), (least x, least z),
        // whatever order the input corners had.
        validPoint.Add(new Vector3(maxX, heigth, minZ));
        validPoint.Add(new Vector3(minX, heigth, minZ));
        validPoint.Add(new Vector3(minX, heigth, maxZ));
        validPoint.Add(new Vector3(maxX, heigth, maxZ));

        return validPoint;
    }
   

    private void SetBoxSize()
    {
        if(rootBox != null)
        {
            Vector2 scale = GetScale();
            // The collider gets 50 times the handle spans in x and z, so a (2, 3) rectangle gives
            // size (100, 0.2, 150).
            rootBox.size = new Vector3(scale.x * 50, 0.2f, scale.y * 50);
        }
    }

    public void EmtpyButton()
    {
        GameObject.Destroy(buttonRoot);
        GameObject.Destroy(plane);
        GameObject.Destroy(contourPlane);
        // Clearing both lists keeps them aligned for the next Creator, which only appends to
        // startPosition.
        button.Clear();
        startPosition.Clear();
    }
}
