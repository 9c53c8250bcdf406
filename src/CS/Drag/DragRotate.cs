/*
 * Rotary UI knob that turns a scene object about its vertical axis. A press records the knob's
 * screen centre and the cursor position. Dragging measures the signed angle swept around that
 * centre, snaps it to 5-degree steps and adds it to the knob's z rotation. While pressed, the
 * result is also copied to the target's y rotation. Every change reports the target's rounded y
 * angle through OnChange.
 */
using UnityEngine;


namespace CS.Drag
{
	/// <summary>
	/// 旋转角度
	/// </summary>
	public class DragRotate : MonoBehaviour 
	{
		Transform target;
		Vector3 centerPoint;
		Vector3 startPoint;
		float angle;
		Vector3 to,endPoint,from;
        bool pressBol;
        
        public float rotateAngle = 15;
        public event Handler4 OnChange;

		void Start()
		{
            UIEventListener.Get(gameObject).onPress = PressGameObject;
		}
        public Transform Target
        {
            set
            {
                target = value;
                if (target != null)
                {
                    // Passes the target's y minus the knob's z, because SetRotation adds the
                    // knob's z back; this aligns the knob to the target. For example, y 90 and z
                    // 30 give 60, which becomes 90 again. The target itself turns only while
                    // pressed.
                    SetRotation(target.transform.eulerAngles.y - transform.eulerAngles.z);
                }
            }
        }

		void OnDrag(Vector2 v)
		{
            if (pressBol)
            {
                endPoint = Input.mousePosition;
                // Vectors are taken relative to the knob's screen centre so the angle between them
                // is the swept rotation. A sweep under half a step turns nothing and keeps its start
                // point, so slow drags add up to a step.
                to = endPoint - centerPoint;
                float sweep = Angle_360(from - centerPoint, to);
                SetRotation(sweep);
                if (sweep != 0)
                {
                    from = endPoint;
                }
            }
		}

        void PressGameObject(GameObject go, bool state)
        {
            centerPoint = UICamera.mainCamera.WorldToScreenPoint(transform.position);
            pressBol = state;
            from = Input.mousePosition;
        }

        void SetRotation(float rotationY)
        {
            // The new angle is relative to the knob's current z, and % keeps it between -360 and
            // 360 exclusive.
            rotationY = (rotationY + transform.eulerAngles.z)%360;
            transform.rotation = Quaternion.Euler(0, 0, rotationY);
            if (target != null)
            {
                if (pressBol)
                {
                    target.rotation = Quaternion.Euler(0, rotationY, 0);
                }
                if (OnChange != null)
                {
                    OnChange(Mathf.RoundToInt(target.eulerAngles.y));
                }
            }
        }

        //计算角度
		float Angle_360(Vector3 from_,Vector3 to_)
		{
			Vector3 cross = Vector3.Cross(from_, to_);
			float degrees = Vector3.Angle(from_, to_);
			// The sign of the cross product's z gives the direction: positive means
			// counter-clockwise on screen and keeps the angle positive, otherwise it becomes
			// negative.
			degrees = cross.z > 0 ? degrees : -degrees;
			// Snaps to 5-degree steps: 7 becomes 5, 2 becomes 0 and -8 becomes -10.
			degrees = Mathf.RoundToInt(degrees/5)*5;
			return degrees;
		}
	}
}
