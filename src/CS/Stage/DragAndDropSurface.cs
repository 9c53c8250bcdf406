using UnityEngine;

namespace CS.Stage
{
	public class DragAndDropSurface : MonoBehaviour
	{
		public bool rotatePlacedObject;

		public DragAndDropSurface ()
		{
		}

		/// <summary>
		/// Loads prefUrl from Resources and adds it as a child at the point last hit by the UI
		/// camera. Nothing happens if the load fails.
		/// </summary>
		public void showTarget (string prefUrl)
		{
			GameObject targetPrefTemp = Resources.Load(prefUrl) as GameObject;
			if(targetPrefTemp)
			{
				var target = Instantiate(targetPrefTemp, gameObject.transform.position, Quaternion.identity) as GameObject;
				if(target)
				{
					GameObject showObj = NGUITools.AddChild(gameObject,target);
					// AddChild places a copy of it, so the first instance is not left in the scene.
					Destroy(target);
					showObj.transform.localScale = Vector3.one;
					Transform objectTransform = showObj.transform;
					// World position is set after parenting, so the parent's transform does not
					// shift the hit point.
					objectTransform.position = UICamera.lastHit.point;
					
					// Rotate the object so that the z-axis is parallel to the surface normal.
					if (rotatePlacedObject)
						objectTransform.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90, 0, 0);
				}
			}
		}
	
	}
}
