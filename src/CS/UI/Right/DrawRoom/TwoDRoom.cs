using UnityEngine;
using DevelopEngine;
namespace CS.UI.Right.DrawRoom
{
public class TwoDRoom : MonoSingleton<TwoDRoom>
{
		
		// Use this for initialization
		void Awake ()
		{
				gameObject.transform.parent = GameObject.Find("MainRoot").transform;
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		
}
}
