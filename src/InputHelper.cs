/*
 * Hit-tests a mouse position against a rectangle, given either as a Rectangle or as a corner plus
 * size; both overloads count all four edges as inside.
 */
using Microsoft.Xna.Framework;

namespace MoodLight
{
    struct InputHelper
    {
        /// <summary>
        /// Right and bottom edges count as hits: for a rectangle at X 10 with width 20, a mouse X
        /// of exactly 30 still returns true.
        /// </summary>
        public static bool ClickedOnObject(Vector2 mousePosition, Rectangle objectRectangle)
        {
            if (mousePosition.X >= objectRectangle.Left && mousePosition.X <= objectRectangle.Left + objectRectangle.Width &&
                mousePosition.Y >= objectRectangle.Top && mousePosition.Y <= objectRectangle.Top + objectRectangle.Height)
            {
                return true;
            }
            return false;
        }
        public static bool ClickedOnObject(Vector2 mousePosition, Vector2 objectPosition, int objectWidth, int objectHeight)
        {
            if (mousePosition.X >= objectPosition.X  && mousePosition.X <= objectPosition.X + objectWidth &&
                mousePosition.Y >= objectPosition.Y && mousePosition.Y <= objectPosition.Y + objectHeight)
            {
                return true;
            }
            return false;
        }
    }
}
