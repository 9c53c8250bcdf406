/*
 * Makes the child named Atlas clickable; a click loads the MyBool scene additively and then calls
 * SetUIMainRoot(false) on the MainController instance.
 */
using CS.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CS.UI
{
    public class OperatorSchema:MonoBehaviour
    {
        private UIButton buttonMove;
        private UIButton buttonSelect;

        private UIToggle toggleMove;
        private UIToggle toggleSelect;

        private GameObject atlas;


        public OperatorSchema()
        { }

       private void Awake()
        {
            atlas = TransformHelper.FindChild(transform, "Atlas").gameObject;

            if (atlas != null)
            {
                UIEventListener.Get(atlas).onClick = LoadAtlas;
            }

        }

        private void LoadAtlas(GameObject go)
        {
                 // Additive mode keeps the current scene loaded alongside MyBool.
                 SceneManager.LoadScene("MyBool", LoadSceneMode.Additive);
                 MainController.Instance.SetUIMainRoot(false);
        }
    }
}
