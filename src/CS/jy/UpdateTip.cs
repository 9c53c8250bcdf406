/*
 * Wires the child objects named Yes and No to click handlers that record the user's update choice
 * on the VersionInfo singleton and destroy its update prompt object. Accepting then saves the
 * data, and declining reloads the local data.
 */
using CS.UI;
using UnityEngine;
namespace CS.jy
{
    public class UpdateTip : MonoBehaviour
    {
        private GameObject Yes;
        private GameObject No;
        void Start()
        {
            // Either child may be absent; a missing one simply gets no click handler.
            Transform yes = TransformHelper.FindChild(transform, "Yes"), no = TransformHelper.FindChild(transform, "No");
            Yes = yes != null ? yes.gameObject : null;
            No = no != null ? no.gameObject : null;
            if (Yes != null)
            {
                UIEventListener.Get(Yes).onClick = Enter;
            }
            if (No != null)
            {
                UIEventListener.Get(No).onClick = Deny;
            }
        }

        void Enter(GameObject go)
        {
            VersionInfo.Instance.isUpdate = true;
            Destroy(VersionInfo.Instance.updateTipPref);
            VersionInfo.Instance.SaveData();
        }

        void Deny(GameObject go)
        {
            VersionInfo.Instance.isUpdate = false;
            Destroy(VersionInfo.Instance.updateTipPref);
            VersionInfo.Instance.GetLocalData();
        }
    }
}
