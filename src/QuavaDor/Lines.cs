/*
 * Static grid line settings shared by all code, a line segment record with start and end points,
 * and a text label record with its position.
 */
using Microsoft.Xna.Framework;

namespace QuavaDor
{
    internal class ClassMainAttributes
    {
        //line attributes
        public static Color ATTR_COLORLINES = new Color(69, 112, 114, 0);
        public static float ATTR_THICKNESS = 1.000f;
        public static int ATTR_PARALLEL_NUMBER_OF_LINES = 30;
        public static int ATTR_MERIDIAN_NUMBER_OF_LINES = 10;
        public static int ATTR_PARALLELS_STEP = 5;
        public static int ATTR_MERIDIANS_STEP = 1;

        public ClassMainAttributes()
        {
        }
    }

    internal class DrawableLines
    {
        public Vector2 start;
        public Vector2 end;
    }

    internal class DrawableStrings
    {
        public Vector2 coord;
        public string str;
    }
}
