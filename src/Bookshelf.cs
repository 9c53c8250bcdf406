/*
 * Builds the shelf of book covers when the object wakes. Awake takes the first UIGrid in its
 * children and reads MyBookList.xml through SelectModel into books. It then adds one cover widget
 * for each book whose cover texture loads. Each cover is named and labelled after its book, and
 * clicking it sends ShowBook with that name to the parent, which opens the reader. Covers share a
 * fixed width, with height scaled to the book's aspect ratio.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class Bookshelf : MonoBehaviour {

    /// <summary>
    /// 存放生成的Cover的UIGrid,在unity的Inspector属性进行配置
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 默认的Cover的显示宽度
    /// </summary>
    private int fixedWidth = 350;

    /// <summary>
    /// Resource要加载Texture的URI,可以根据不同资源进行调整，拼合URI
    /// </summary>
    private string URI;

    /// <summary>
    /// 图片
    /// </summary>
    public  UITexture uiTexture;
    
    /// <summary>
    /// 文字
    /// </summary>
    public UILabel label;

    /// <summary>
    /// 文字
    /// </summary>
    public string labelText;

    /// <summary>
    /// xml书的数据集合
    /// </summary>
    List<BookDataObject> books;

    /// <summary>
    /// 启动时候进行的方法
    /// 找到子节点对图片进行操作
    /// </summary>
    void Awake()
    {
        // The Inspector value of grid is replaced by the first UIGrid found in the children.
        grid = this.gameObject.GetComponentInChildren<UIGrid>();
        GetBookFile();
        // Without the list XML there are no books and no covers.
        if (books == null)
            return;
        CrateBookCover();
    }

    /// <summary>
    /// 获取XMl数据  并且给xml的数据集合赋值
    /// </summary>
    private void GetBookFile()
    {
        XmlDocument xml = SelectModel.Instance.getXML(ProduceTypeEnum.book.ToString(), "MyBookList.xml");
        if (books == null && xml != null)
        {
            //存储书的名字集合
            books = new List<BookDataObject>();
            XmlNode root = xml.SelectSingleNode("data");
            BookDataObject bookDataObject;
            foreach (XmlNode x in root)
            {
                bookDataObject = new BookDataObject();
                XmlElement xe = (XmlElement)x;
                bookDataObject.id = xe.GetAttribute("id");
                bookDataObject.name = xe.GetAttribute("name");
                bookDataObject.coverName = xe.GetAttribute("cover");
                // Each book element carries its own width and height; a missing or non-numeric
                // value makes int.Parse throw.
                bookDataObject.width = int.Parse(xe.GetAttribute("width"));
                bookDataObject.height = int.Parse(xe.GetAttribute("height"));
                books.Add(bookDataObject);
            }
        }
    }



    /// <summary>
    /// 创建书封面
    /// </summary>
    void CrateBookCover()
    {        
        for (int i = 0; i < books.Count; i++)
        {
            SetTex(books[i]);
        }
        if (grid)
        {
            // Lays out all added covers on the grid's next update.
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// 通过texture(封面图片)创建封面
    /// </summary>
    /// <param name="bookDataObject">当前的book对象</param>
    private void  SetTex (BookDataObject bookDataObject)
    {		
        Texture tex = SelectModel.Instance.LoadTexture(ProduceTypeEnum.book.ToString(), bookDataObject.coverName);
        if (tex != null)
        {
            uiTexture = NGUITools.AddWidget<UITexture>(grid.gameObject);
            int w = bookDataObject.width;
            int h = bookDataObject.height;
            // A 700x1000 book gives a cover height of 1000 * 350 / 700 = 500; integer division
            // truncates.
            h = h * fixedWidth / w;            
            uiTexture.mainTexture = tex;
            uiTexture.width = fixedWidth; uiTexture.height = h;
            grid.AddChild(uiTexture.transform);
            uiTexture.gameObject.AddComponent<UIDragScrollView>();
            // The name sent on click is this XML name, which Book then uses to load the book's own
            // XML.
            uiTexture.gameObject.name = bookDataObject.name;

            SetLabel.SetUILabel(uiTexture.gameObject, bookDataObject.name, new Vector3(0, -170, 0), 30, Color.black);
            NGUITools.AddWidgetCollider(uiTexture.gameObject);

            UIEventListener.Get(uiTexture.gameObject).onClick = clickBook;
        }
    }

    /// <summary>
    /// 点击书的方法
    /// </summary>
    /// <param name="go"></param>
    void clickBook(GameObject go)
    {
        print("go" + go.name);
        transform.parent.gameObject.SendMessage("ShowBook",go.name);
    }
}
