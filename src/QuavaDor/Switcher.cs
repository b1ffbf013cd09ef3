/*
 * Holds a single public boolean, Switch, used as a debugging toggle.
 */
namespace QuavaDor
{
    internal class Switcher
    {
        //For Debugging
        public bool Switch;
    }
}
