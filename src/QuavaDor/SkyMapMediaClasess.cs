/*
 * Plain data holders for the sky map: screen positions and names of stars, constellation titles,
 * constellation line segments and solar-system bodies, plus the state of the selected object and
 * timing fields.
 */
using System;
using AlnoVio;
using Microsoft.Xna.Framework;

namespace QuavaDor
{
    /// <summary>
    /// Shared static sizes for the star info window and selection; as public mutable statics, any
    /// assignment changes them for every user.
    /// </summary>
    class StarWindowAttr
    {
        static public int StarWindowWidth = 280;
        static public int StarWindowHeight = 160;
        static public int BoxInflateValue = 40;
        static public int boxWidth = 2;
        static public int RadiusOfSensitivity = 60;
        static public int OffetFromStar = 10;
    }


    class DebugValue
    {
        public TimeSpan ElementsFromConstel;
        public TimeSpan PlanetsSunAndMoon;
        public TimeSpan WholeBodiesDraw;
    }

    /// <summary>
    /// ConstellationNumber and ListNumber are indexes left for the caller to interpret; the flags
    /// start false and the vectors at zero until set.
    /// </summary>
    class ChoosenObject 
    {
        public int ConstellationNumber;
        public int ListNumber;
        public bool ifChoosen;
        public bool ifPlanet;
        public bool ifwithinVisiabilityView;
        public Vector2 ObjectCoordinatesOnThePhone;
        public Vector2 EquatorialCoordinates;
        public Vector2 HorCoordinates;
    }

    class ConstellationCoordinates //container for constel name with its coordinates
    {
        public Vec3D Center;//Cartesian
        public double Angle;
        /// <summary>
        /// Center starts null, so readers must check it before use; Angle starts at zero.
        /// </summary>
        public ConstellationCoordinates()
        {
            Center = null;
            Angle = 0;
        }
    }
    class DrawableStar
    {
        public Vector2 Coordinates; //coordinates of star on the picture
        public String Name;
        public Char StarClass;
        public Single Size;
    }

    class DrawableConstellation
    {
        public Vector2 Coordinates; //coordinates of constellation title on the pic
        public String Name;// name of constellation
    }

    class DrawableConstellationLines
    {
        public Vector2 Start;
        public Vector2 End;
    }

    class DrawablePlanetsSunAndMoon
    {
        public Vector2 Coordinates; //coordinates of star on the picture
        public String Name;// name
    }

}
