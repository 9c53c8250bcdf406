/*
 * Switches the scene between the shelf and the reader, starting on the shelf. ShowBook, sent by
 * Bookshelf with a book name, hides the shelf and sends InitBook to the book object. Book sends
 * ExchangeState back to show the shelf again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BookMainConCroller : MonoBehaviour
{
    public GameObject bookshelf;
    public GameObject book;
    public GameObject backMainButton;

    public static string myBookFile = "MyBook";
    void Awake()
    {
        ExchangeState();
        if(backMainButton)
        {
            UIEventListener.Get(backMainButton).onClick = GotoMainScene;
        }
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="go"></param>
    void GotoMainScene(GameObject go)
    {
        // Unloads the scene named MyBool and asks MainController to show its main UI root again.
        SceneManager.UnloadScene("MyBool");
        MainController.Instance.SetUIMainRoot(true);
    }


    void ExchangeState(bool showShelf = true)
    {
        if (bookshelf)
        {
            bookshelf.SetActive(showShelf);
            backMainButton.SetActive(showShelf);
        }
        if (book)
        {
            book.SetActive(!showShelf);
        }
    }

    /// <summary>
    /// 显示书本
    /// </summary>
    /// <param name="bookName"></param>
    public void ShowBook(string bookName)
    {
        ExchangeState(false);
        book.SendMessage("InitBook", bookName);
    }
}
