/*
 * Shows one book as a page reader with a thumbnail mode. InitBook, sent by the parent controller,
 * reads the book's XML into pages and shows the first page through SetTex. SetTex creates a single
 * UITexture once, with its page label and press and double-click handlers, and reuses it for every
 * later page and book. Prev/next buttons, a horizontal swipe and thumbnail clicks all set
 * currentPage, then refresh the label, the button visibility and the texture. The back button
 * returns control to the parent and clears pages and the thumbnail grid, so the next InitBook
 * reloads both.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;
using System.Xml;

public class Book : MonoBehaviour
{
    //当前书的名字name;
    private string bookName;

    //翻页按钮前一页
    public GameObject previousPage;

    //后一页
    public GameObject nextPage;

    /// <summary>
    /// 返回按钮
    /// </summary>
    public GameObject back;

    /// <summary>
    ///缩略图按钮
    /// </summary>
    public GameObject thumbnail;

    //显示大图按钮
    public GameObject readPic;

    //缩略图的prefab
    public GameObject thumbnailPlanePref;

    //缩略图的ScrollView父级
    public GameObject thumbnailPlaneScro;

    //顶部banner;
    public GameObject topBanner;

    ///// <summary>
    ///// 缩略图的长宽
    ///// </summary>
    private int fixedWidth = 300;

    /// <summary>
    /// 缩略图的Panger
    /// </summary>
    private UIGrid thumbnailPlane;

    /// <summary>
    /// 当前页数
    /// </summary>
    private int currentPage;

    /// <summary>
    /// 页数的ui组件
    /// </summary>
    private UILabel page;

    /// <summary>
    /// 点击到的页数
    /// </summary>
    private string pageClick;

    /// <summary>
    /// xml书的数据集合
    /// </summary>
    List<BookDataObject> pages;

    /// <summary>
    /// 图片
    /// </summary>
    private UITexture uiTexture;

    /// <summary>
    /// 书图片匹配的正则表达式　
    /// </summary>
    private string picSuffix = "(.png|.jpg)$";

    /// <summary>
    /// 判断按住状态；
    /// </summary>
    private bool pressState = false;

    /// <summary>
    /// 记录旧的位置
    /// </summary>
    private Vector3 oldPosotion;

    /// <summary>
    /// 最小缩放倍数，超过这个倍数可以斗拖拽
    /// </summary>
    private float minScale = 1.1f;

    /// <summary>
    /// 图片
    /// </summary>
    private Vector3 zoomScale = new Vector3(1.8f, 1.8f, 1.8f);

    /// <summary>
    /// 允许拖拽图片
    /// </summary>
    private bool allowDragPicBol = false;

    void Awake()
    {
        //点击上一页 
        if (previousPage != null)
        {
            // Both page buttons share ClickPageButton, which tells them apart by the lowercased
            // object name, so these objects must be named prev and next in any case.
            UIEventListener.Get(previousPage).onClick = ClickPageButton;
        }

        //点击下一页
        if (nextPage != null)
        {
            UIEventListener.Get(nextPage).onClick = ClickPageButton;
        }

        //点击返回按钮
        if (back != null)
        {
            UIEventListener.Get(back).onClick = clickBackButton;
        }

        //点击缩略图
        if (thumbnail != null)
        {
            UIEventListener.Get(thumbnail).onClick = thumbnailAndReadModel;
        }

        //显示大图
        if (readPic != null)
        {
            UIEventListener.Get(readPic).onClick = thumbnailAndReadModel;
        }
        SetHidePageButton(false, false);
        
    }

   

    #region  缩略图和读图模式
    /// <summary>
    /// 缩略图和读图模式切换
    /// </summary>
    /// <param name="go"></param>
    private void thumbnailAndReadModel(GameObject go)
    {
        //点击了读图按钮
        if (readPic == go)
        {
            // Read mode shows the page texture, which exists only after SetTex has run once, swaps
            // which mode button is visible and hides the grid.
            if (uiTexture)
                uiTexture.gameObject.SetActive(true);

            //按钮是否显示
            readPic.SetActive(false);
            thumbnail.SetActive(true);

            //缩略图不可见
            if (thumbnailPlane)
                thumbnailPlane.gameObject.SetActive(false);

          
            // Restores prev/next visibility from currentPage. It returns without change while
            // pages is null, as it is in InitBook's opening call for the first book.
            JudgePageButtonShowAndHide();
        }
        //点击了缩略图按钮
        else if (thumbnail == go)
        {
            if (uiTexture)
                uiTexture.gameObject.SetActive(false);

            //按钮是否显示
            readPic.SetActive(true);
            thumbnail.SetActive(false);

            //创建缩略图
            CreateThumbnail();
            //缩略图可视
            if (thumbnailPlane)
                thumbnailPlane.gameObject.SetActive(true);
            SetHidePageButton(false, false);
        }

    }

    /// <summary>
    /// 创建缩略图
    /// </summary>
    private void CreateThumbnail()
    {
        // The grid is built once per book; clickBackButton destroys it and clears this field so
        // the next book gets a new one.
        if (this.thumbnailPlane != null)
        {
            return;
        }
        if (this.thumbnailPlanePref == null)
        {
            Debug.Log("缩略图的Pref 是空的，请检查！！");
            return;
        }
        GameObject go = GameObject.Instantiate(thumbnailPlanePref);
        go.transform.parent = this.thumbnailPlaneScro.transform;
        // The prefab is placed at a fixed local offset inside the scroll view parent, and the
        // UIGrid is looked up among its children.
        go.transform.localPosition = new Vector3(-710, 326, 0);
        go.transform.localScale = Vector3.one;
        this.thumbnailPlane = go.GetComponentInChildren<UIGrid>();

        //生成缩略图
        for (int i = 0; i < pages.Count; i++)
        {
            // A widget is added for every page, but only a page whose texture loads gets the drag,
            // size, name, click handler and number label; any other page leaves a blank widget in
            // the grid.
            UITexture texture = NGUITools.AddWidget< UITexture >(thumbnailPlane.gameObject);
            Texture tex = SelectModel.Instance.LoadTexture(ProduceTypeEnum.book.ToString(), pages[i].name);
            if (tex != null)
            {
                texture.mainTexture = tex;
                texture.gameObject.AddComponent<UIDragScrollView>();
                int w = pages[i].width;
                int h = pages[i].height;
                // Height is scaled to keep the aspect ratio at a fixed width: a 1200x1600 page
                // gives 1600 * 300 / 1200 = 400. Integer division truncates, and a width of 0
                // throws.
                h = h * fixedWidth / w;
                texture.width = fixedWidth; texture.height = h;
                NGUITools.AddWidgetCollider(texture.gameObject);
                thumbnailPlane.AddChild(texture.transform);
                // The object name holds the zero-based index that ClickBookPic parses back into
                // currentPage; the label below shows it one-based.
                texture.gameObject.name = i.ToString();
                UIEventListener.Get(texture.gameObject).onClick = ClickBookPic;
                SetLabel.SetUILabel(texture.gameObject, (i + 1).ToString(), new Vector3(0, -160, 0), 30, Color.black);
            }
            NGUITools.AddWidgetCollider(texture.gameObject);
        }
        thumbnailPlane.repositionNow = true;
    }

    /// <summary>
    /// 点击书籍图片方法
    /// </summary>
    /// <param name="go"></param>
    private void ClickBookPic(GameObject go)
    {
        thumbnailAndReadModel(readPic);
        currentPage = int.Parse(go.name);
        JudgePageButtonShowAndHide();
        SetTex(pages[currentPage]);

        //上一页和下一页的判断
        pageClick = (int.Parse(go.name) + 1).ToString();
        // A thumbnail named "4" gives currentPage 4 and the label "5/N" for a book of N pages.
        page.text = pageClick + "/" + pages.Count;
    }
    #endregion


    #region  添加点击按钮的方法  点击上下页执行的方法以及翻页函数

    /// <summary>
    ///点击返回按钮
    /// </summary>
    /// <param name="go"></param>
    private void clickBackButton(GameObject go)
    {
        // Asks the parent to run ExchangeState with true; in BookMainConCroller that shows the
        // shelf and hides the book object.
        transform.parent.gameObject.SendMessage("ExchangeState", true);

        //按钮隐藏
        SetHidePageButton(false, false);

        //回传计数清空
        pages = null;
        // pages is cleared because GetBookFile only loads into a null list. The grid is destroyed
        // because CreateThumbnail only builds when the field is null. uiTexture and its label are
        // kept for the next book.
        if (thumbnailPlane)
        {
            GameObject.Destroy(thumbnailPlane.gameObject);thumbnailPlane = null;
        }
    }

    /// <summary>
    /// 点击翻页按钮
    /// </summary>
    /// <param name="go"></param>
    private void ClickPageButton(GameObject go)
    {
        // Only the names prev and next move the page; any other sender just redraws the current
        // page.
        string direction = go.name.ToLower();
        //索引递增
        if (direction == "prev")
        {
            currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
        }
        else if (direction == "next")
        {
            currentPage += 1;
            // Clamped to the last index: with 5 pages, next from index 4 gives 5, which becomes 4
            // again.
            currentPage = currentPage > (pages.Count - 1) ? (pages.Count - 1) : currentPage;
        }
        //显示的页数改变
        page.text = (currentPage + 1).ToString() + "/" + pages.Count;
        //按钮的显示与隐藏
        JudgePageButtonShowAndHide();

        //换图片
        SetTex(pages[currentPage]);

    }

    /// <summary>
    /// 按钮的隐藏显示状态
    /// </summary>
    private void JudgePageButtonShowAndHide()
     {
         //如果是数据集为空 返回
         if (pages == null)
             return;
         
         // The first page hides prev and shows next only when the book has more than one page, so
         // a one-page book hides both. The last page hides next, and any page in between shows
         // both.
         if (currentPage == 0)
         {
             SetHidePageButton(false, pages.Count > 1);
         }

         else if (currentPage == pages.Count - 1)
         {
             SetHidePageButton(true, false);
         }
         else
         {
             SetHidePageButton(true, true);
         }
     }

    /// <summary>
    /// 设置页面按钮
    /// </summary>
    /// <param name="prevBol"></param>
    /// <param name="nextBol"></param>
    void SetHidePageButton(bool prevBol, bool nextBol)
    {
         if (previousPage)
         {
             previousPage.SetActive(prevBol);
         }

         if (nextPage)
         {
             nextPage.SetActive(nextBol);
         }
    }
    #endregion


    #region xml 初始化页面 以及点击后继页面的数据
    /// <summary>
    /// 初始化页面
    /// </summary>
    /// <param name="bookName"></param>
     public void InitBook(string bookName)
    {
        //点击返回按钮 并且隐藏读图按钮
        thumbnailAndReadModel(readPic);

        //装这个bookName或者初始化当前页数
        if(readPic)
        readPic.SetActive(false);
        currentPage = 0;

        //获取xml的数据
        this.bookName = bookName;
        GetBookFile(bookName);
        if (pages != null && pages.Count>0)
        {
            SetTex(pages[currentPage]);
            // The page label is made with the first book; a later book starts it at its first page.
            page.text = "1/" + pages.Count;
        }
        // Recomputed after the XML loads. If no XML was found, pages stays null and the buttons
        // keep their current state.
        JudgePageButtonShowAndHide();
        
    }


    /// <summary>
    /// 根据书名(书的路径)获取XMl数据  并且给xml的数据集合赋值
    /// </summary>
    /// <param name="bookName"></param>
    private void GetBookFile(string bookName)
    {
        XmlDocument xml = SelectModel.Instance.getXML(ProduceTypeEnum.book.ToString(), bookName);
        // An existing list is kept as it is, so a different book loads only after pages has been
        // cleared.
        if (pages == null && xml!=null)
        {
            //存储书的名字集合
            pages = new List<BookDataObject>();
            //找到data根节点
            XmlNode root = xml.SelectSingleNode("data");
           
            //初始化书籍信息
            BookDataObject child;
            
            //用根节点获取当前书的页数，当前书的宽高
            int w = int.Parse(((XmlElement)root).GetAttribute("width"));
            // One width and height from the root data element are copied to every page. A missing
            // or non-numeric attribute makes int.Parse throw.
            int h = int.Parse(((XmlElement)root).GetAttribute("height"));
            // Each child node of data becomes one page in document order, and the cast requires
            // every child to be an element.
            foreach (XmlNode x in root)
            {
                child = new BookDataObject();
                XmlElement xe = (XmlElement)x;
                child.id = xe.GetAttribute("id");
                child.name = xe.GetAttribute("name");
                child.coverName = xe.GetAttribute("cover");
                child.width = w;
                child.height = h;
                pages.Add(child);
            }
         }

    }



    /// <summary>
    /// 关键函数
    /// 创建或复用图片组件，然后贴图，并添加点击事件
    /// </summary>
    /// <param name="bookDataObject"></param>
    private void SetTex(BookDataObject bookDataObject)
    {
        // The texture widget is made once and reused for every page and book, so its handlers,
        // depth and label are set only here.
        if (uiTexture == null)
        {
            uiTexture = NGUITools.AddWidget<UITexture>(gameObject);
            NGUITools.AddWidgetCollider(uiTexture.gameObject);
            UIEventListener.Get(uiTexture.gameObject).onDoubleClick = DoubleClickPic;
            UIEventListener.Get(uiTexture.gameObject).onPress = PressPic;
            uiTexture.depth = 2;
            // The label starts as 1/N for the book loaded at this moment. It is then found as a
            // child named Label and cached in page, for ClickPageButton and ClickBookPic to
            // update.
            SetLabel.SetUILabel(uiTexture.gameObject, "1/" + pages.Count, new Vector3(0, -720, 0), 30, Color.black);
            //页数label
            GameObject goLabel = TransformHelper.FindChild(uiTexture.transform, "Label").gameObject;
            page = goLabel.GetComponent<UILabel>();
        }
        Texture tex = SelectModel.Instance.LoadTexture(ProduceTypeEnum.book.ToString(), bookDataObject.name);
        // If the image fails to load, the previous page's texture and size stay on screen.
        if (tex != null)
        {
            uiTexture.mainTexture = tex;
            uiTexture.width = bookDataObject.width; uiTexture.height = bookDataObject.height;
            NGUITools.AddWidgetCollider(uiTexture.gameObject);
        }
        NGUITools.AddWidgetCollider(uiTexture.gameObject);
    }

#endregion

    #region  放大图片 左右拖拽
    /// <summary>
    /// 按住图片
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void PressPic(GameObject go, bool state)
    {
        // While zoomed the press is ignored, so the UIDragDropItem added by DoubleClickPic moves
        // the image instead of the swipe.
        if (allowDragPicBol == true)
            return;

        print("PressPic=" + state);

        // The coroutine chain reads pressState each frame; setting it false on release is what
        // ends the chain and triggers the page turn.
        this.pressState = state;
        if (state)
        {
            oldPosotion = Input.mousePosition;
            StartCoroutine(ChangeTexturePositon());
        }
        else
        {
            StopCoroutine(ChangeTexturePositon());
        }
    }

    /// <summary>
    /// 改变texture Positon 位置
    /// </summary>
    /// <returns></returns>
    IEnumerator ChangeTexturePositon()
    {        
        yield return new WaitForEndOfFrame();

        // Only horizontal distance from the press point counts; the texture follows the pointer on
        // x and is pinned to y 0.
        float dis = Input.mousePosition.x - oldPosotion.x;

        uiTexture.gameObject.transform.localPosition = new Vector3(dis, 0f, 0f);

        if (pressState)
        {
            StartCoroutine(ChangeTexturePositon());
        }
        else
        {
            uiTexture.gameObject.transform.localPosition = Vector3.zero;
            // On release the image snaps back, and a swipe of more than 60 pixels turns the page.
            // Dragging left by 100 gives -100 and goes next, right by 80 goes prev, and 40 either
            // way stays.
            if (Mathf.Abs(dis) > 60f)
            {
                GameObject go = dis < 0f ? nextPage : previousPage;
                ClickPageButton(go); 
            }
        } 
    }

    /// <summary>
    /// 双击放大图片，左右位移
    /// </summary>
    /// <param name="go"></param>
    private void DoubleClickPic(GameObject go)
    {
        // Toggles on the current x scale: below minScale (1.1) the page zooms to 1.8 times,
        // otherwise it resets.
        if (this.uiTexture.transform.localScale.x < minScale)
        {
            this.uiTexture.transform.localScale = zoomScale;

            if (this.uiTexture.gameObject.GetComponent<UIDragDropItem>() == null)
                this.uiTexture.gameObject.AddComponent<UIDragDropItem>();

            this.uiTexture.gameObject.GetComponent<UIDragDropItem>().enabled = true;

            allowDragPicBol = true;

            //按钮是否显示
            if (previousPage)
            {
                previousPage.SetActive(false);
            }
            if (nextPage)
            {
                nextPage.SetActive(false);
            }
            if (topBanner)
            {
                topBanner.SetActive(false);
            }          
        }
        else
        {
            this.uiTexture.transform.localScale = Vector3.one;
            this.uiTexture.transform.localPosition = Vector3.zero;

            if (this.uiTexture.gameObject.GetComponent<UIDragDropItem>() != null)
                this.uiTexture.gameObject.GetComponent<UIDragDropItem>().enabled = false;

            allowDragPicBol = false;

            if (topBanner)
            {
                topBanner.SetActive(true);
            }

            // Page buttons come back according to the current page rather than both being shown.
            JudgePageButtonShowAndHide();
        }
    }
#endregion
}
