/*
 * On Start, shifts this object down 80 local units when isLiuHaiPhone returns true.
 */
using UnityEngine;

public class IOSLiuHai : MonoBehaviour
{
    private float downDis = 80;

    void Start()
    {
        if (isLiuHaiPhone())
        {
            transform.localPosition += Vector3.down * downDis; 
        }
    }

    public static bool isLiuHaiPhone()
    {
        return false;
    }

	
}
