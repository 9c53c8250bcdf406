/*
 * A draggable entry in the product list, built on NGUI's UIDragDropItem with cloneOnDrag on, so a
 * copy is dragged while the entry itself stays. Pressing it puts a clone of its data into
 * CountManager.ItemData and calls updateIdCode on that clone; the release handler then reads and
 * fills in that object. While dragging, it tints the floor, ceiling or wall under the pointer with
 * the select colour and turns it back to white when the pointer moves off. On release, the surface
 * tag together with the data's tag and flags decides what happens. It may place a model, apply an
 * image to a surface, put an item on a floor model or carpet, add a ceiling model, or add a wall
 * model to a partition. Otherwise it prompts, but only for tagged surfaces.
 */
using UnityEngine;
using CS.Data.SpaceData;
using CS.UI.Logic;
using CS.CreateSpace.Space;
using CS.UI.Left.Count;
using CS.UI.Left.ProduceType;
using CS.Data.Left;

namespace CS.UI.Left.SeriousAndProduce.Produce
{
    /// <summary>
    /// 产品项  
    /// </summary>
    public class ProduceItem : UIDragDropItem
    {
        // 产品数据
        ProduceItemData itemData;  
        /// <summary>
        /// The "Bg" child, hidden on the first drag move.
        /// </summary>
        GameObject bgCube;
        ItemOperationLogic itemOper;
        RaycastHit hit;
        /// <summary>
        /// The collider object last under the pointer. It is used to skip repeated work while the
        /// pointer stays on one object.
        /// </summary>
        GameObject currTarget;
        /// <summary>
        /// The material currently tinted, kept so it can be set back to white.
        /// </summary>
        Material mate = null;

        void Awake()
        {
            itemOper = new ItemOperationLogic();
            cloneOnDrag = true;

            UIEventListener.Get(this.gameObject).onPress = pressItem;

            bgCube = this.gameObject.transform.FindChild("Bg").gameObject;
        }

        private void pressItem(GameObject gameObject, bool press)
        {
            if (itemData != null)
            {
                // Cloning means the position, depth and parentName written during the drop go to
                // the copy, not to this entry's own data.
                CountManager.Instance.ItemData = itemData.Clone();
                CountManager.Instance.ItemData.updateIdCode();
            }
            else
            {
                Debug.Log("产品 item 获得的data是空的！！");
            }
        }
        
        protected override void OnDragDropMove(Vector3 delta)
        {
            if (bgCube && bgCube.activeSelf) { bgCube.SetActive(false); }

            base.OnDragDropMove(delta);


            if (UICamera.Raycast(Input.mousePosition, out hit))
            {
                // While the pointer stays on the same object, the method returns early and keeps
                // the tint. Moving to another object first whitens the previous material.
                if (currTarget == null) { currTarget = hit.collider.gameObject; }
                else
                {
                    if (currTarget == hit.collider.gameObject) return;
                    else if (mate != null) { mate.color = Color.white; }
                    currTarget = hit.collider.gameObject;
                }

                string tagStr = hit.collider.tag;

                // Only floor, ceiling and wall colliders get tinted; other objects are just
                // remembered as the target.
                if (tagStr == SceneInfo.floorTag || tagStr == SceneInfo.ceilingTag || tagStr == SceneInfo.wallTag)
                {
                    // Renderer.material gives this renderer its own material instance, so the tint
                    // affects only the surface under the pointer.
                    mate = hit.collider.GetComponent<MeshRenderer>().material;
                    mate.color = CommentData.Instance.selectColor;
                    currTarget = hit.collider.gameObject;
                }
            }
            else
            {
                // The pointer is over nothing, so the tint is removed and the target forgotten.
                if (mate != null) { mate.color = Color.white; mate = null; }
                currTarget = null;
            }
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            base.OnDragDropRelease(surface);

            // The tint is cleared on every release, whether or not anything is placed.
            if (mate != null) { mate.color = Color.white; mate = null; }

            // This is the same object as CountManager.Instance.ItemData, so writes through
            // droppedData change it too.
            ProduceItemData droppedData = CountManager.Instance.ItemData;

            if (surface != null)
            {
                // The surface has the same tag the product is meant for, so it can be placed
                // directly.
                if (surface.tag == CountManager.Instance.ItemData.tag)
                {
                    // Non-image products become models at the hit point. Image products go to the
                    // else branch, which sets the surface's material and records the texture in
                    // SpaceData.
                    if (!CountManager.Instance.ItemData.isImage)
                    {
                        CountManager.Instance.ItemData.position = UICamera.lastHit.point;
                        CommentData.Instance.lookTarget = UICamera.lastHit.point;

                        // Depth is only ever turned on here, never off. For example, a product
                        // dropped while the "window" tab is current gets depth true.
                        if (!CountManager.Instance.ItemData.depth)
                        {
                            CountManager.Instance.ItemData.depth = ProduceTypeManager.Instance.GetDepth();
                        }

                        SelectModeDataDictionary.Instance.updateDictionary(CountManager.Instance.ItemData);

                        // An "environment" ceiling product first deletes the existing suspended
                        // ceiling, so it replaces that ceiling instead of adding a second one.
                        if (CountManager.Instance.ItemData.tag == SceneInfo.ceilingTag)
                        {
                            if (CountManager.Instance.ItemData.produceType == "environment"
                                && RoomInfo.instance.SuspendedCeiling != null)
                            {
                                itemOper.Delete(RoomInfo.instance.SuspendedCeiling);
                                RoomInfo.instance.SuspendedCeiling = null;
                            }

                            droppedData.position = UICamera.lastHit.point;

                            SceneManager.Instance.AddCeilingModel(droppedData);
                        }
                        else if (surface.tag == SceneInfo.wallTag)
                        {
                            SceneManager.Instance.AddWallModel(CountManager.Instance.ItemData);
                        }
                        else
                        {
                            SceneManager.Instance.AddModel(CountManager.Instance.ItemData);
                        }

                        // Records which surface the model was placed on.
                        CountManager.Instance.ItemData.parentName = surface.name;
                    }
                    else
                    {
                        CreateSpaces.Instance.SetMaterial(surface, CountManager.Instance.ItemData);
                        SpaceData.Instance.SetSpaceTexture(surface.name, CountManager.Instance.ItemData);
                    }
                }
                else if (surface.tag == "drag" && CountManager.Instance.ItemData.tag == "Floor")
                {
                    // The surface is part of a placed model, so that model's data is found through
                    // FindDataParent.
                    ProduceItemData targetData = TransformHelper.FindDataParent(surface).GetComponent<CS.Data.ItemData>().data;

                    // Accepted when the target model is on the floor and the item is neither a
                    // "product" type nor an image, or when the target is a carpet and the item is
                    // not an image. For example, a "product" item dropped on a carpet is placed.
                    if ((targetData.tag == SceneInfo.floorTag && CountManager.Instance.ItemData.produceType != "product" &&
                        !CountManager.Instance.ItemData.isImage) ||
                        (targetData.modelType == ModelType.CARPET && !CountManager.Instance.ItemData.isImage))
                    {
                        CountManager.Instance.ItemData.position = UICamera.lastHit.point;
                        SelectModeDataDictionary.Instance.updateDictionary(CountManager.Instance.ItemData);
                        SceneManager.Instance.AddModel(CountManager.Instance.ItemData);
                    }
                    else if (surface.tag != "Untagged")
                    {
                        // Rejections are shown with the surface tag; untagged surfaces are
                        // rejected silently.
                        MessageTool.Prompted("当前物体与" + surface.tag + "不匹配");
                    }
                }
                else if (surface.tag == SceneInfo.dragTag && 
                         CountManager.Instance.ItemData.tag == SceneInfo.ceilingTag)
                {
                    // A ceiling product dropped on a dragTag surface is added only when a
                    // suspended ceiling exists. An "environment" product deletes that ceiling
                    // first and is then added as the new ceiling model.
                    droppedData.position = UICamera.lastHit.point;
                    SelectModeDataDictionary.Instance.updateDictionary(CountManager.Instance.ItemData);

                    if (RoomInfo.instance.SuspendedCeiling != null)
                    {
                        if (CountManager.Instance.ItemData.produceType == "environment")
                        {
                            itemOper.Delete(RoomInfo.instance.SuspendedCeiling);
                            RoomInfo.instance.SuspendedCeiling = null;
                        }

                        SceneManager.Instance.AddCeilingModel(droppedData);
                    }
                    else if (surface.tag != "Untagged")
                    {
                        MessageTool.Prompted("当前物体与" + surface.tag + "不匹配");
                    }
                }
                else
                {
                    // 隔板添加到墙模型
                    CS.Data.ItemData parent = TransformHelper.FindDataParent(surface).GetComponent<CS.Data.ItemData>();
                    // On any other surface, the drop is accepted only when the owning model is a
                    // partition, and the item is then added as a wall model.
                    if (parent != null && parent.data.modelType == ModelType.PARTITION)
                    {
                        SelectModeDataDictionary.Instance.updateDictionary(CountManager.Instance.ItemData);
                        SceneManager.Instance.AddWallModel(CountManager.Instance.ItemData);
                    }
                    else if (surface.tag != "Untagged")
                    {
                        MessageTool.Prompted("当前物体与" + surface.tag + "不匹配");
                    }
                }
            }
        }

        /// <summary>
        /// 设置产品项数据
        /// </summary>
        public void SetItemData(ProduceItemData data) 
        {
            itemData = data;
        }

        /// <summary>
        /// 获取Item的所属系列Id
        /// </summary>
        public string GetSeriousID()
        {
            // Needs SetItemData to have been called first, since itemData starts as null.
            return itemData.seriousID;
        }
    }
}
