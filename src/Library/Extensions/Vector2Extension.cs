/*
 * Vector2 is a struct, so each method changes a copy and returns it. The caller's variable stays
 * the same unless the result is assigned back, as in v = v.SetX(3).
 */
using UnityEngine;

namespace Library.Extensions
{
    public static class Vector2Extension
    {
        
        public static Vector2 SetX(this Vector2 vector2, float newX)
        {
            vector2.x = newX;
            return vector2;
        }
        
        public static Vector2 SetY(this Vector2 vector2, float newY)
        {
            vector2.y = newY;
            return vector2;
        }
        
        public static Vector2 SetXY(this Vector2 vector2, float newX, float newY)
        {
            vector2.x = newX;
            vector2.y = newY;
            return vector2;
        }
    }
}
