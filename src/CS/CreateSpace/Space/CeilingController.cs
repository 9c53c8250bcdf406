/*
 * Singleton that holds the ceiling object currently being sized. Add registers the ceiling with
 * its ProduceItemData and starts a DragSetScale session on it. Done applies the dragged result,
 * ends the session and forgets the ceiling, and it does nothing until Add has set one.
 */
using UnityEngine;
using CS.UI.Right.LookType;
using CS.BRATALIN.Draw;
using CS.Data.Left;
using DevelopEngine;

namespace CS.CreateSpace.Space
{
    public class CeilingController:MonoSingleton<CeilingController>
    {
        public DragSetScale dragSet;

        public GameObject ceiling;

 
        ProduceItemData data;
       

        void Awake()
        {
          dragSet= this.gameObject.AddComponent<DragSetScale>();
          
        }

        public void Done()
        {
            if (ceiling != null)
            {
                if (dragSet.IsCreator)
                {
                    if (dragSet.IsSetPoint)
                    {
                        Vector3 ceilingPos=dragSet.GetPosition();
                        Vector2 size=dragSet.GetScale();
                        ceilingPos.y = ceiling.transform.position.y;
                     ceiling.transform.position=ceilingPos;
                     // Dividing the dragged size by the mesh size gives the scale: a 4-wide drag
                     // on a 2-wide mesh gives x scale 2. The size's y feeds z, and the height
                     // keeps the ceiling's current world y scale.
                     ceiling.transform.localScale = new Vector3(size.x / data.meshSize.x,ceiling.transform.lossyScale.y, size.y / data.meshSize.z);

                    }
                    dragSet.EmtpyButton();
                }
             
                Remove();
            }

        }

        public void Add(GameObject target,ProduceItemData data)
        {
            MonoSingleton<LookTypeSwitch>.Instance.SetBt();
            ceiling = target;
            this.data = data;
            dragSet.Creator(target, data);
        }

        void Remove ()
        {
            ceiling = null;
            data = null;
        }

    }
}
