/*
 * Stores TimeSpan values for the whole update and draw functions.
 */
using System;
using Microsoft.Xna.Framework;

namespace QuavaDor
{
    internal class DebugValueGrid
    {
        public TimeSpan WholeUpdateFunc;
        public TimeSpan WholeDrawFunc;
    }
}
