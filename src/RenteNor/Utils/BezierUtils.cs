/*
 * Builds arrays of points along curves: a quadratic Bezier sampled at even parameter steps, and
 * several spirals computed point by point in loops. The Archimedean and logarithmic generators
 * place points in the XY plane at z = 0, offset by the centre. All methods are static and keep no
 * state between calls.
 */
using UnityEngine;
   
namespace RenteNor.Utils{
    public class BezierUtils
    {
        static Vector3 CalculateQuadraticBezierPoint (float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            float u = 1f-t;
            float tt = t*t;
            // This is the quadratic Bezier formula (1-t)²p0 + 2(1-t)t·p1 + t²p2.
            return u*u*p0 + 2f*u*t*p1 + tt*p2;
        }

        /// <summary>
        /// 根据给予的开始点、控制点、结束点、生成N个坐标点
        /// </summary>
        /// <param name="startPoint">开始点</param>
        /// <param name="controlPoint">控制点</param>
        /// <param name="endPoint">结束点</param>
        /// <param name="segmentNum">要生成的坐标个数</param>
        /// <returns>生成的坐标数组</returns>
        public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum){
            // The parameter runs from 1/n to 1, so the start point is not included and the last
            // entry equals endPoint. With segmentNum = 4 the samples are t = 0.25, 0.5, 0.75 and
            // 1. A segmentNum of 0 gives an empty array.
            Vector3[] path = new Vector3[segmentNum];
            for(int i= 1;i<=segmentNum;i++){
                path[i-1] = CalculateQuadraticBezierPoint(i/(float)segmentNum,startPoint,controlPoint,endPoint);
            }
            return path;
        }

        public static Vector3[] ArchimedesCurve (Vector3 center,int num,float radius)
        {
            Vector3[] path = new Vector3[num];
            Vector3 currentPos = center;
            float angle;
            float curveLength;
            for (int i = 0; i < num; i++)
            {
                // Each step adds radius to the distance and π/10 to the angle, so 20 points make
                // one turn. For i = 5 the point lies at angle π/2 and distance 5·radius; z is
                // carried over from center.
                curveLength = i * radius;
                angle = ((float)i) / 10 * Mathf.PI ;
                currentPos.x = curveLength * Mathf.Cos (angle);
                currentPos.y = curveLength * Mathf.Sin (angle);

                path [i] = currentPos;
            }
            return path;
        }

        /// <summary>
        /// Generateas an archimedean spiral and returns its points in an array / アルキメデスの渦線を生成して、ポイントを配列で返す
        /// </summary>
        public static Vector3[] GenerateArchimedeanSpirals(int points, Vector3 centre, int circles, float a, float b)
        {
            Vector3[] path = new Vector3[points];

            float radius;
            // The step is 2π·circles/points, and the first point already sits one step in, so the
            // last point reaches exactly 2π·circles. With points = 8 and circles = 2, the step is
            // π/2 and the final angle is 4π.
            float angle = ((Mathf.PI * 2) / points) * circles;   // Full circle

            for (int i = 0; i < points; i++)
            {
                radius = a + (b * angle);
                path[i] = new Vector3(radius * Mathf.Cos(angle) + centre.x, radius * Mathf.Sin(angle) + centre.y, 0); ;
                angle += ((Mathf.PI * 2) / points) * circles;   // Full circle
            }

            return path;
        }

        /// <summary>
        /// 生成对数螺线
        /// Generates a logarithmic spiral and returns its points in an array / 対数螺線を生成して、ポイントを配列で返す
        /// </summary>
        public static Vector3[] GenerateLogarithmicSpirals(int points, Vector3 centre, int circles, float a, float b)
        {
            Vector3[] path = new Vector3[points];

            float radius;
            float angle = ((Mathf.PI * 2) / points) * circles;   // Full circle

            for (int i = 0; i < points; i++)
            {
                // The stepping is the same as in the Archimedean version, but here the radius
                // grows exponentially with the angle, a·e^(b·angle), instead of linearly.
                radius = a * Mathf.Exp(b * angle);
                path[i] = new Vector3(radius * Mathf.Cos(angle) + centre.x, radius * Mathf.Sin(angle) + centre.y, 0); ;
                angle += ((Mathf.PI * 2) / points) * circles;   // Full circle
            }

            return path;
        }

        public static Vector3[] SurroundSpiral(int points, Vector3 _surround, Vector3 _center){
            float radius = 5;
            float maxRadius = 10;
            float angle = 2;
            Vector3[] path = new Vector3[points];
            for(int i= 0;i<points;i++){
                radius-=i;
                float r = Mathf.Lerp(0, maxRadius, radius);

                // Each point rotates the previous direction from _center by 2 degrees about the
                // world up axis and places the result at distance r from _center.
                Quaternion q = Quaternion.AngleAxis(angle,Vector3.up);
                Vector3 dis = Vector3.Normalize(_surround-_center);
                _surround = q * dis * r + _center;
                path[i] = _surround;
            }
            return path;
        }
    }
}
