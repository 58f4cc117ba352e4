/*
 * Converts screen fractions to pixels and maps a point to the cell it falls in on a grid that
 * divides the screen.
 */
using UnityEngine;

namespace Jalrinor.Screens
{
    public class ScreenHelper
    {
        public static float GetWidth(float percent)
        {
            return Screen.width * percent;
        }

        public static float GetHeight(float percent)
        {
            return Screen.height * percent;
        }

        public static Vector2 PartOfScreen(Vector2 position, Vector2 partCount)
        {
            return PartOfScreen(position.x, position.y, (int)partCount.x, (int)partCount.y);
        }

        public static Vector2 PartOfScreen(float x, float y, Vector2 partCount)
        {
            return PartOfScreen(x, y, (int)partCount.x, (int)partCount.y);
        }

        public static Vector2 PartOfScreen(Vector2 position, int xCount, int yCount)
        {
            return PartOfScreen(position.x, position.y, xCount, yCount);
        }

        public static Vector2 PartOfScreen(float x, float y, int xCount, int yCount)
        {
            int width = Screen.width;
            int height = Screen.height;
            // Integer division truncates cell sizes, and a zero count throws
            // DivideByZeroException. On 1920x1080 with a 4x3 grid, cells are 480x360, so
            // (1000,500) maps to (2,1). With width 1000 and 3 columns the cell is 333 wide, so
            // x=999 yields index 3.
            int xwidth = width / xCount;
            int xheight = height / yCount;

            int xIndex = (int)(x / xwidth);
            int yIndex = (int)(y / xheight);

            return new Vector2(xIndex, yIndex);
        }
    }
}
