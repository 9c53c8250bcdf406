/*
 * Callback signatures only; HandlerIE returns an IEnumerator, letting a subscriber supply an
 * iterator body.
 */
using System.Collections;

namespace CS.Logic
{
    // Events of RegisterSceneController.
    public delegate void Handler();
    public delegate IEnumerator HandlerIE();
    public delegate void HandlerStr(string str);
}
