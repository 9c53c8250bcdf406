// MainSence's parts for editing placed items (jobs E1-E10), as the scene holds them: the context
// menu of a double-clicked item (AnchorCenter/UIRightMenu, UI_RightMenu) with the wall items' menu
// beside it, the product info panel (UIInfo) and the holders of the texture panels (ChangeTex with
// TexButton, Comment). The function menu is a view (SelectObject loads BRATALIN/AnchorMenu); the
// Multiple button and GlobalButtonManger come with the top bar.
using CS.UI;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        /// <summary>Adds the edit menus and panels under "UI Root", beside MainRoot.</summary>
        static void BuildEditParts(GameObject mainRoot)
        {
            GameObject uiRoot = mainRoot.transform.parent.gameObject;
            // The info panel in the middle of the screen; UI_RightMenu finds it when it wakes and hides it.
            GameObject info = UI("UIInfo", uiRoot, 0f, 0f);
            UI("Texture", info, -300f, 0f).AddComponent<UITexture>();
            GameObject back = UI("Label_BackGround", info, 0f, 0f);
            string[] labels = { "ProduceName", "Label_type", "Label_price", "Label_series", "Label_length", "Label_Wile", "Label_high" };
            for (int i = 0; i < labels.Length; i++) UI(labels[i], back, 0f, 150f - 50f * i).AddComponent<UILabel>();
            Button("Sprite_close", info).transform.localPosition = new Vector3(400f, 200f, 0f);
            info.AddComponent<UIInfo>();

            // The menus are put at the mouse; their buttons run down to its right. Nothing in the
            // scripts shows the wall items' menu, so it stays hidden.
            GameObject center = UI("AnchorCenter", uiRoot, 0f, 0f);
            GameObject menu = UI("UIRightMenu", center, 0f, 0f);
            string[] buttons = { "Button_edit", "Button_batchCopy", "Button_mirror", "Button_delete", "Button_info" };
            for (int i = 0; i < buttons.Length; i++) Button(buttons[i], menu).transform.localPosition = new Vector3(70f, -35f - 62f * i, 0f);
            menu.AddComponent<UI_RightMenu>();
            GameObject wallMenu = UI("UIWallRightMenu", center, 0f, 0f);
            wallMenu.SetActive(false);
            Button("Button_info", wallMenu).transform.localPosition = new Vector3(70f, -35f, 0f);
            Button("Button_delete", wallMenu).transform.localPosition = new Vector3(70f, -97f, 0f);
            wallMenu.AddComponent<UIWallRightMenu>();

            UI("ChangeTex", uiRoot, 0f, 0f).AddComponent<TexButton>();
            UI("Comment", uiRoot, 0f, 0f);
        }
    }
}
