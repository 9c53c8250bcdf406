/// <summary>
/// 书籍数据
/// </summary>
public class BookDataObject
{
    public string id;
    public string name;
    /// <summary>
    /// Book copies width and height from the XML root; Bookshelf takes them from each element.
    /// </summary>
    public int width;
    public int height;
    public string coverName;
}
