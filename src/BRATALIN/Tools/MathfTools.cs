/*
 * Offers a lazily created shared instance whose two methods scan a float array once to return its
 * smallest or largest element.
 */
using UnityEngine;

namespace BRATALIN.Tools
{
    public class MathfTools
    {
        static MathfTools math;

        public static MathfTools instance
        {
            get
            {
                if(math == null)
                {
                    math = new MathfTools();
                }
                return math;
            }
        }

        public float GetMinValue(float[] array)
        {
            // Seeded with element 0, so an empty array throws; for {3, -1, 2} the minimum drops
            // from 3 to -1 and stays there.
            float MinVel = array[0];  
            for (int i = 1; i < array.Length; i++)  
            {  
                if (array[i] < MinVel)  
                    MinVel = array[i];  
            }
            return MinVel;
        }
        public float GetMaxValue(float[] array)
        {
            float MaxVel = array[0];  
            for (int i = 1; i < array.Length; i++)  
            {  
                if (array[i] > MaxVel)  
                    MaxVel = array[i];  
            }
            return MaxVel;
        }
    }
}
