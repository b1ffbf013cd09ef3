/*
 * Builds and paints a phone-screen sky view of constellation stars and lines, constellation names,
 * the Sun, planets and Moon, plus a marker and info window for a selected object. Initialize and
 * LoadContent load textures, fonts and the line renderer and precompute a bounding cone for each
 * constellation. DrawSkyBodies stores the current time, place and view direction. Update
 * periodically refreshes solar-system positions and rebuilds the drawable lists by testing angles
 * against the view direction, and Draw and DrawSelectedObject then only paint those lists.
 * Selection is shared state: a caller sets SelectedCoord and NewlySelectedObject, the extraction
 * passes pick the nearest object into co, and its link position and lookup string are written to
 * the phone application state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AlnoVio;

namespace QuavaDor
{
    // This class draws Stars, Planets and Sun
    class GALSARELDrawSkyBodies
    {
        #region Definitions of variables
        // Storages
        private IList<Constellation> AllConstellations;
        /// <summary>
        /// Parallel to AllConstellations: entry p holds the mean direction and angular radius of
        /// constellation p, so both lists must stay in the same order.
        /// </summary>
        private IList<ConstellationCoordinates> ConstellationCoordinatesLists;
        /// <summary>
        /// The Drawable lists are rebuilt from scratch by Update on each extraction pass and read
        /// by Draw; they hold screen positions in pixels, not sky directions.
        /// </summary>
        private IList<DrawableStar> DrawableStarsList;
        private IList<DrawableConstellation> DrawableConstellationsList;
        private IList<DrawableConstellationLines> DrawableConstellationLinesList;
        private IList<DrawablePlanetsSunAndMoon> DrawablePlanetsSunAndMoonList;
        /// <summary>
        /// Currently selected object: indices into the constellation or planet data, its last
        /// screen position, coordinates for the info window, and flags for whether it is a planet
        /// and whether it was met in the last pass.
        /// </summary>
        public ChoosenObject co; //Chosen object
        // Terminators
        private Vec3D e0;
        /// <summary>
        /// Projection scale passed to every ConvertFromPolarIntoPhone call; recomputed from Radius
        /// and ViewAngle in Initialize and DrawSkyBodies.
        /// </summary>
        private float F;
        /// <summary>
        /// Screen centre in pixels, half of the viewport size; set in Initialize and used by the
        /// projection and by InternalIntoPhone.
        /// </summary>
        private float Xcenter;
        private float Ycenter;
        /// <summary>
        /// Combined rotation built in SetEpoch and applied by Apparent to every catalogue
        /// direction.
        /// </summary>
        private Mat3D PN;
	    /// <summary>
	    /// Offset added to each catalogue direction in Apparent before it is rescaled to unit
	    /// length; set in SetEpoch.
	    /// </summary>
	    private  Vec3D v_Earth;
	    private SpriteFont ConstellationFont;
        private SpriteFont PlanetsFont;
        private SpriteFont WindowFont;
	    /// <summary>
	    /// Static, so every instance shares these epoch values; T_CatEquinox is read by SetEpoch
	    /// when it builds PN.
	    /// </summary>
	    private static double T_CatEpoch;
        private static double T_Epoch;
        private static double T_CatEquinox;
        /// <summary>
        /// Right ascension and declination of the view direction in radians, read back from e0 in
        /// DrawSkyBodies.
        /// </summary>
        private double RA0;
        private double Dec0;
        private SpriteFont SymbolFont;
        /// <summary>
        /// Viewport size in pixels, used to drop stars outside the screen and to keep the info
        /// window on screen.
        /// </summary>
        private float Xmax;
        private float Ymax;
        /// <summary>
        /// Set by the caller when a new touch arrives; while true, each extraction pass compares
        /// every visible object with SelectedCoord, and ExtractDrawablePlanetsSunAndMoon clears it
        /// at the end of the pass.
        /// </summary>
        public bool NewlySelectedObject { get; set; }
        /// <summary>
        /// Touch point in screen pixels that the selection search measures distances from.
        /// </summary>
        public Vector2 SelectedCoord { get; set; }
        private LineRenderer lineRenderer;
        public SpriteFont SpriteFont { get; set; }
        public Vector2 Destination { get; set; }
        // Background strings
        private String[] PlanetsAndSunName; 
        // Coordinates
        private Vec3D[] PlanetsAndSunCoordinates;
	    /// <summary>
	    /// Equatorial vector of the Moon; its radial element is shown as the distance in kilometres
	    /// in the info window.
	    /// </summary>
	    private Vec3D MoonCoordinates;
        // Distances to planets
        private double[] PlanetDistance;
       // Output text
	    String output;
        // Pass-in variables
        private double T;
        /// <summary>
        /// Time rescaled from the day count T by subtracting 51544.5 and dividing by 36525; this is
        /// the time argument handed to SetEpoch, PlanPos and Moon.
        /// </summary>
        private double T_MJD;
        private double Latitude;
        private double Longitude;
        private double Height0;
        private double Azimuth0;
        /// <summary>
        /// Half-width of the field of view in radians: objects whose angle from e0 is below it
        /// count as visible.
        /// </summary>
        private double ViewAngle;
        //Content manager
        public ContentManager content { get; set; }
        /// <summary>
        /// Owned by the caller; Draw and DrawSelectedObject only issue Draw calls on it, so in XNA
        /// they must run between the caller's Begin and End on this batch.
        /// </summary>
        public SpriteBatch spriteBatch { get; set; }
        // Textures
        Texture2D SunTexture;
        Texture2D StarTexture;
        Texture2D MercuryTexture;
        Texture2D VenusTexture;
        Texture2D MarsTexture;
        Texture2D JupiterTexture;
        Texture2D SaturnTexture;
        Texture2D UranusTexture;
        Texture2D NeptuneTexture;
        Texture2D PlutoTexture;
        Texture2D MoonTexture;
        /// <summary>
        /// One-pixel white texture created in LoadContent and stretched over the info window
        /// rectangles in whatever tint is passed.
        /// </summary>
        Texture2D StarWindow;
        //Night mode
        public bool NightMode { get; set; }
        //Show stars
        public bool ShowConstellationNames { get; set; }
        public bool ShowConstellationLines { get; set; }
        /// <summary>
        /// These flags only gate painting in Draw; Update rebuilds the lists regardless of them.
        /// </summary>
        public bool ShowStars {get; set;}
        public bool ShowPlanetsSunAndMoon { get; set; }
        
        //New sin and cos
        public double CosHeight0;
        public double SinHeight0;
        public Mat3D mat;

        //App state
        PhoneApplicationService appService = PhoneApplicationService.Current;
        //Debug
        public static DebugValue db;

        /// <summary>
        /// Sidereal time computed in DrawSkyBodies and passed to each screen conversion.
        /// </summary>
        double T_GMST;
        /// <summary>
        /// Counts Update calls; solar-system positions are recomputed only when it reaches 256,
        /// after which it restarts at 0.
        /// </summary>
        private int PlanetUpdateCounter;

        // Star Window attributes
        double CircleRadius;
        /// <summary>
        /// Direction of the pulsing circle around the selected object: true while CircleRadius
        /// grows, false while it shrinks.
        /// </summary>
        bool ifExtendedCircle;
        /// <summary>
        /// Half of the viewport diagonal in pixels, set in Initialize; DrawSkyBodies needs it to
        /// compute F, so Initialize must run first.
        /// </summary>
        double Radius;
        /// <summary>
        /// Info window bounds; the size is reset to zero on each new selection and then grows frame
        /// by frame in DrawSelectedObject.
        /// </summary>
        Rectangle star_window_rectangle;
        // Closest distance from the touch point to an object
        double min_distance;

        //Select Star color
        Color Ocolor;
        /// <summary>
        /// The O, B, F, G, K and M tints use alpha 0, while the A tint, which is also the fallback
        /// for any other class letter, is opaque white.
        /// </summary>
        Color Bcolor;
        Color Acolor;
        Color Fcolor;
        Color Gcolor;
        Color Kcolor;
        Color Mcolor;

        #endregion
        /// <summary>
        /// Only sets defaults and empty lists; positions, textures and fonts stay unset until
        /// content and spriteBatch are assigned and Initialize and LoadContent run.
        /// </summary>
        public GALSARELDrawSkyBodies()
        {
        //Storages
            AllConstellations = GALSARELConstellations.AllConstellations;
            ConstellationCoordinatesLists = new List<ConstellationCoordinates>();
            DrawableConstellationsList = new List<DrawableConstellation>();
            DrawableStarsList = new List<DrawableStar>();
            DrawableConstellationLinesList = new List<DrawableConstellationLines>();
            DrawablePlanetsSunAndMoonList = new List<DrawablePlanetsSunAndMoon>();
        //Strings
            PlanetsAndSunName = new String[10] {"Sun","Mercury", "Venus", "Earth", "Mars", "Jupiter","Saturn", "Uranus", "Neptune", "Pluto"};
        //Star colors
            Ocolor = new Color(162, 152, 248, 0);
            Bcolor = new Color(188, 182, 250, 0);
            Acolor = new Color(255, 255, 255, 255);
            Fcolor = new Color(243, 250, 126, 0);
            Gcolor = new Color(241, 249, 98, 0);
            Kcolor = new Color(250, 192, 97, 0);
            Mcolor = new Color(247, 137, 100, 0);
        //Debug
            db = new DebugValue();
        //Update counter
            PlanetUpdateCounter = 0;
        //Choose colors for Night Mode
            NightMode = false;
            ShowConstellationLines = true;
            ShowConstellationNames = true;
            ShowStars = true;
            ShowPlanetsSunAndMoon = true;
            // The pulsing selection circle starts at its largest radius and shrinks first, because
            // ifExtendedCircle starts false.
            CircleRadius = 20;
            ifExtendedCircle = false;
            co = new ChoosenObject();
            star_window_rectangle = new Rectangle();
            // Sentinel larger than any screen distance, so the first object inside the sensitivity
            // radius becomes the candidate.
            min_distance = 1e+25;
        }

# region Event-handlers
        /// <summary>
        /// Draws nothing itself: it stores time, place and view direction and derives the values
        /// Update hands to every screen conversion, so it must be called before Update for a new
        /// view to take effect. Angles are in radians.
        /// </summary>
        public void DrawSkyBodies(double T, double Latitude, double Longitude, double Azimuth0, double Height0, double ViewAngle)
        {
            this.T = T;
            // Same rescaling of the day count as in Initialize and Update.
            T_MJD = (T - 51544.5) / 36525;
            this.Latitude = Latitude;
            this.Longitude = Longitude;
            this.ViewAngle = ViewAngle;
            // Uses Radius from Initialize; with ViewAngle 0, Tan is 0 and the division gives
            // infinity.
            F = (float)Math.Abs(Radius / Math.Tan(ViewAngle));
            this.Azimuth0 = Azimuth0;
            this.Height0 = Height0;
            //Calculation of initial view direction
            double p, q;
            // Converts the horizontal view direction, azimuth and height, at time T and this place
            // into right ascension p and declination q.
            Time.GetRAandDecFromHor(T, Latitude, Longitude, Azimuth0, Height0, out p, out q);
            // Unit view vector e0 is what every visibility test compares against through its dot
            // product.
            e0 = new Vec3D(new Polar(p, q + 0.00001f));
            RA0 = e0.GetElement(pol_index.phi);
            Dec0 = e0.GetElement(pol_index.theta);
        //New
            CosHeight0 = Math.Cos(Height0);
            SinHeight0 = Math.Sin(Height0);
            // Rotation about the y axis by pi/2 minus the latitude, handed together with the
            // cached sine and cosine to ConvertFromPolarIntoPhone.
            mat = Mat3D.R_y(Math.PI / 2 - Latitude);
        
        //GMST
            double GMST_delta = 66; //Correction for pictures
            // GMST is evaluated at T plus 66 seconds, because GMST_delta is divided by the 86400
            // seconds of a day before being added to the day count.
            T_GMST = GALSARELTime.GMST(T + GMST_delta / 86400);
        }

        /// <summary>
        /// Must run after content is assigned and with the shared graphics device ready: it fixes
        /// screen geometry, sets the starting epoch and view width, builds the constellation
        /// bounding cones and loads the textures. LoadContent supplies the fonts and line renderer
        /// that Draw also needs.
        /// </summary>
        public void Initialize()
        {
         //Graph  
             Xmax = Microsoft.Xna.Framework.SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Width;
             Ymax = Microsoft.Xna.Framework.SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Height;
             Xcenter = (float)(Xmax / 2.0);
             Ycenter = (float)(Ymax / 2.0);
             // Example: a 480 by 800 viewport gives centres 240 and 400 and Radius = sqrt(57600 +
             // 160000), about 466.5 pixels.
             Radius = Math.Sqrt(Xcenter * Xcenter + Ycenter * Ycenter);

             Dec0 = 0;
             RA0 = 0;
             ViewAngle = (float)(Math.PI / 12);
             // With ViewAngle pi/12 and tan(pi/12) about 0.268, the 480 by 800 example gives F of
             // about 466.5 / 0.268, roughly 1741 pixels.
             F = (float)Math.Abs(Radius / Math.Tan(ViewAngle));
             
                
        
        //Time and Epoch
             T = Time.GetMJDNow();
             T_MJD = (T - 51544.5) / 36525;
             // SetEpoch must precede CalculateConstellationsBorders, because the borders call
             // Apparent, which uses the PN and v_Earth set here.
             SetEpoch(T_MJD);
             // SetEpoch has already read T_CatEquinox, so this only affects later SetEpoch calls;
             // the static field starts at 0 and is set to 0 here, so PN is built with 0 either
             // way.
             SetCatEquinox(0);
        //Calculate constellations
             CalculateConstellationsBorders();
        //Planets and sun coordinates
             PlanetsAndSunCoordinates = PlanPos.GetPlanetsCoordinates(T_MJD, true, out output, out PlanetDistance);
             MoonCoordinates = Moon.MoonEqu(T_MJD);
         //Load textures
            SunTexture = content.Load<Texture2D>("halo_mod");
            StarTexture = content.Load<Texture2D>("star");
            MercuryTexture = content.Load<Texture2D>("mercury");
            VenusTexture = content.Load<Texture2D>("venus");
            MarsTexture = content.Load<Texture2D>("mars");
            JupiterTexture = content.Load<Texture2D>("jupiter");
            SaturnTexture = content.Load<Texture2D>("saturn");
            UranusTexture = content.Load<Texture2D>("uranus");
            NeptuneTexture = content.Load<Texture2D>("neptune");
            PlutoTexture = content.Load<Texture2D>("pluto");
            MoonTexture = content.Load<Texture2D>("moon");
        }

        /// <summary>
        /// Creates the line renderer and loads the four fonts; Draw and DrawSelectedObject use
        /// both, so this must run before either.
        /// </summary>
        public void LoadContent()
        {
        //Devices
             lineRenderer = new LineRenderer(SharedGraphicsDeviceManager.Current.GraphicsDevice);
         //Text
             ConstellationFont = content.Load<SpriteFont>("Arial");
             PlanetsFont = content.Load<SpriteFont>("Planets");
             SymbolFont = content.Load<SpriteFont>("Symbol");
             WindowFont = content.Load<SpriteFont>("OutputWindowFont");
            // A 1x1 texture holding a single white pixel; tinting it in spriteBatch.Draw gives
            // solid rectangles of any colour.
            StarWindow = new Texture2D(SharedGraphicsDeviceManager.Current.GraphicsDevice, 1, 1);
            StarWindow.SetData(new[] { Color.White.PackedValue });
        }

        /// <summary>
        /// Refreshes the solar-system positions every 256th call and, unless the grid switch is on,
        /// rebuilds all drawable lists for the current view. Stars are extracted before bodies: the
        /// star pass leaves the selection search open and the body pass closes it.
        /// </summary>
        public void Update()
        {
            PlanetUpdateCounter++;
            // Recomputing positions once per 256 calls bounds the cost of PlanPos and Moon. This
            // repeats the epoch setup from Initialize but not the constellation cones, which keep
            // the epoch they were built with in Initialize.
            if (PlanetUpdateCounter >= 256)
            {

                T = Time.GetMJDNow();
                T_MJD = (T - 51544.5) / 36525;
                SetEpoch(T_MJD);
                SetCatEquinox(0);

                PlanetsAndSunCoordinates = PlanPos.GetPlanetsCoordinates(T_MJD, true, out output, out PlanetDistance);
                MoonCoordinates = Moon.MoonEqu(T_MJD);
                PlanetUpdateCounter = 0;
            }

            // While the grid switch is on, the lists from the last pass are kept, so Draw keeps
            // painting the frozen positions.
            if (!QuavaDorGrid.sw.Switch)
            {
                // Cleared before every pass; CheckChoosenObject sets it again only if the selected
                // object is met among the visible objects, which hides the marker once that object
                // leaves the view.
                co.ifwithinVisiabilityView = false;
                //Extract drawable constellations
                EctractDrawableElementsFromConstellations();
                //Extract drawable solar system elements
                ExtractDrawablePlanetsSunAndMoon();
                
                
            }
        }
        /// <summary>
        /// Paints the lists built by Update in this order: solar-system bodies, constellation
        /// lines, constellation names, then stars, so stars land on top. Every branch paints in red
        /// instead of its usual colour when NightMode is set.
        /// </summary>
        public void Draw()
        {
            //Scale experimental parameter
            float scale = (float)(Math.PI / 6 / (ViewAngle)); 
            
        //Draw Sun, Planets and Moon
           
            if (ShowPlanetsSunAndMoon)
            {
                for (int p = 0; p < DrawablePlanetsSunAndMoonList.Count; p++)
                {
                    String CurrentPlanetName;
                    Vector2 CurrentPlanetCoordinates;
                    Texture2D texture = null;
                    Rectangle drawRectangle = new Rectangle();
                    // Picks the texture by name; a name outside this chain leaves texture null,
                    // and then only the label is drawn.
                    if (DrawablePlanetsSunAndMoonList[p].Name == "Sun")
                        texture = SunTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Mercury")
                        texture = MercuryTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Venus")
                        texture = VenusTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Mars")
                        texture = MarsTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Jupiter")
                        texture = JupiterTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Saturn")
                        texture = SaturnTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Uranus")
                        texture = UranusTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Neptune")
                        texture = NeptuneTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Pluto")
                        texture = PlutoTexture;
                    else if (DrawablePlanetsSunAndMoonList[p].Name == "Moon")
                        texture = MoonTexture;




                    if (texture != null)
                    {
                        // Planets and Moon are drawn at half texture size times scale, the Sun at
                        // three times; with scale 2 a 64-pixel Sun texture covers 64 * 3 * 2 = 384
                        // pixels.
                        if (DrawablePlanetsSunAndMoonList[p].Name != "Sun")
                        {
                            drawRectangle.Height = (int)(texture.Height * scale * 0.5);
                            drawRectangle.Width = (int)(texture.Width * scale * 0.5);
                        }
                        else
                        {
                            drawRectangle.Height = (int)(texture.Height * 3 * scale);
                            drawRectangle.Width = (int)(texture.Width * 3 * scale);
                        }
                           
                        // Centres the sprite on the projected point by moving the top-left corner
                        // back by half the rectangle size.
                        drawRectangle.X = (int) DrawablePlanetsSunAndMoonList[p].Coordinates.X - drawRectangle.Width / 2;
                        drawRectangle.Y = (int) DrawablePlanetsSunAndMoonList[p].Coordinates.Y - drawRectangle.Height / 2;
                        if (!NightMode)
                        {
                            spriteBatch.Draw(texture, drawRectangle, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(texture, drawRectangle, Color.Red);
                        }
                    }

                    CurrentPlanetName = DrawablePlanetsSunAndMoonList[p].Name;
                   
                    PlanetsFont.MeasureString(CurrentPlanetName);
                    // Line in the center with the beginning on the height of the string
                    CurrentPlanetCoordinates = DrawablePlanetsSunAndMoonList[p].Coordinates;
                    // The label's top-left corner sits at the body's projected centre, so the text
                    // starts at the middle of its sprite.
                    if (!NightMode)
                    {
                        spriteBatch.DrawString(PlanetsFont, CurrentPlanetName, CurrentPlanetCoordinates, Color.HotPink);
                    }
                    else
                    {
                        spriteBatch.DrawString(PlanetsFont, CurrentPlanetName, CurrentPlanetCoordinates, Color.Red);
                    }
                }
            }

        //Draw constellation lines
            if (DrawableConstellationLinesList.Count != 0 && ShowConstellationLines)
            {
                // Each line is a pair of screen points already projected in
                // ExctractDrawableConstellationLines, drawn one pixel wide.
                for (int p = 0; p < DrawableConstellationLinesList.Count; p++)
                {
                    Vector2 stars_start_one = DrawableConstellationLinesList[p].Start;
                    Vector2 stars_end_one = DrawableConstellationLinesList[p].End;
                    if (!NightMode)
                    {
                        lineRenderer.DrawLine(spriteBatch, stars_start_one, stars_end_one, 1, Color.White);
                    }
                    else
                    {
                        lineRenderer.DrawLine(spriteBatch, stars_start_one, stars_end_one, 1, Color.Red);
                    }
                }
            }

        //Draw constellations
            if (DrawableConstellationsList.Count != 0 && ShowConstellationNames)
            {
                for (int p = 0; p < DrawableConstellationsList.Count; p++)
                {
                    DrawableConstellation ConstellationName = DrawableConstellationsList[p];
                    String CurrentConstellationName = ConstellationName.Name;
                    ConstellationFont.MeasureString(CurrentConstellationName);
                    // Line in the center with the beginning on the height of the string
                    Vector2 CurrentConstellationNameCoordinates = ConstellationName.Coordinates;
                    // Names are placed with their top-left corner on the projected mean direction
                    // of the constellation.
                    if (!NightMode)
                    {
                        spriteBatch.DrawString(ConstellationFont, CurrentConstellationName, CurrentConstellationNameCoordinates, Color.White);
                    }
                    else
                    {
                        spriteBatch.DrawString(ConstellationFont, CurrentConstellationName, CurrentConstellationNameCoordinates, Color.Red);
                    }

                }
            }
        //Draw stars
            if (ShowStars)
            {
                for (int p = 0; p < DrawableStarsList.Count; p++)
                {
                    Rectangle drawRectangle = new Rectangle();
                    Color color = Acolor;
                    float size = DrawableStarsList[p].Size;
                    float exp_factor = 1;
                    // Size holds the catalogue magnitude, where smaller means brighter, so smaller
                    // values get bigger sprites: 0.5 or less gives 1.8, above 6 gives 0.7.
                    // Example: magnitude 3 at scale 2 on a 32-pixel texture gives (int)(32 * 0.9 *
                    // 2) = 57 pixels.
                    if (size <= 0.5)
                        exp_factor = 1.8f;
                    else if ((size > 0.5) && (size <= 1.0))
                        exp_factor = 1.5f;
                    else if ((size > 1.0) && (size <= 2.0))
                        exp_factor = 1.0f;
                    else if ((size > 2.0) && (size <= 4.0))
                        exp_factor = 0.9f;
                    else if ((size > 4.0) && (size <= 6.0))
                        exp_factor = 0.8f;
                    else if (size > 6.0)
                        exp_factor = 0.7f;
                        
                    drawRectangle.Height = (int)(StarTexture.Height * exp_factor * scale);
                    // Star coordinates translation to the beginning of the picture and then we shift it to the left by half-width of the picture and by the half-height upper
                    drawRectangle.Width = (int)(StarTexture.Width * exp_factor * scale);
                    drawRectangle.X = (int)DrawableStarsList[p].Coordinates.X - drawRectangle.Width / 2;
                    drawRectangle.Y = (int)DrawableStarsList[p].Coordinates.Y - drawRectangle.Height / 2;
                    // Class letters other than these seven keep the A tint set above.
                    char StarClass = DrawableStarsList[p].StarClass;
                    if (StarClass == 'O')
                        color = Ocolor;
                    else if (StarClass == 'B')
                        color = Bcolor;
                    else if (StarClass == 'A')
                        color = Acolor; 
                    else if (StarClass == 'F')
                        color = Fcolor;
                    else if (StarClass == 'G')
                        color = Gcolor;
                    else if (StarClass == 'K')
                        color = Kcolor;
                    else if (StarClass == 'M')
                        color = Mcolor;
                    if (!NightMode)
                    {
                        spriteBatch.Draw(StarTexture, drawRectangle, color); //No night mode
                    }
                    else
                    {
                        spriteBatch.Draw(StarTexture, drawRectangle, Color.Red);
                    }
                    //Influencing names size
                    String StarName = DrawableStarsList[p].Name;
                    // Labels only stars of magnitude 3 or brighter whose name has more than two
                    // characters, so empty names and one- or two-character Bayer designations are
                    // not written on the sky.
                    if (size <= 3 && StarName.Length > 2)
                    {
                        ConstellationFont.MeasureString(StarName);
                        Vector2 TextCoordinate = new Vector2();
                        // Offsets the label 5 pixels right of and 5 pixels above the star centre.
                        TextCoordinate.X = (int)DrawableStarsList[p].Coordinates.X + 5;
                        TextCoordinate.Y = (int)DrawableStarsList[p].Coordinates.Y - 5;
                        if (!NightMode)
                        {
                            spriteBatch.DrawString(ConstellationFont, StarName, TextCoordinate, Color.LightCoral);
                        }
                        else
                        {
                            spriteBatch.DrawString(ConstellationFont, StarName, TextCoordinate, Color.Red);
                        }
                    }

                }
            }
           
        }

        // Sky Bodies routine
        // This routine determines what constellation is visible from the view direction and extract necessary information for drawing.
        private void EctractDrawableElementsFromConstellations()
        {
        //Clean storages
            DrawableStarsList.Clear();
            // Each pass starts from empty lists, so only objects found in this pass are drawn.
            DrawableConstellationsList.Clear();
            DrawableConstellationLinesList.Clear();
        //Find if the constellation is visible
            for (int p = 0; p < ConstellationCoordinatesLists.Count; p++)
            {
                // Index p serves both lists because ConstellationCoordinatesLists was filled in
                // AllConstellations order.
                Vec3D center = ConstellationCoordinatesLists[p].Center;
                double angle = ConstellationCoordinatesLists[p].Angle;
                // The dot of two unit vectors is the cosine of their angle, so Acos gives that
                // angle in radians between 0 and pi.
                double Alpha = Math.Acos(Vec3D.Dot(center, e0));
            // Cone test: a constellation may overlap the view when its centre is closer than its
            // own radius plus ViewAngle. Example: radius 0.2, ViewAngle 0.262 and centre 0.4 away
            // gives 0.4 < 0.462, so its stars are checked.
            if (Math.Abs(Alpha) < Math.Abs(angle) + Math.Abs(ViewAngle))
            {
                Constellation AddConstellation = AllConstellations[p];
                String newConstelName = AllConstellations[p].Name;
                DrawableConstellation newConstelCoordinates = new DrawableConstellation();
                Vector2 stars_drawing_coordinates;
                // The name position is the projection of the constellation's mean direction and is
                // added even when that point falls outside the screen.
                Vector2 constell_name_coordinates = new Vector2((float)center.GetElement(pol_index.phi), (float)center.GetElement(pol_index.theta));
                QuavaDorGrid.ConvertFromPolarIntoPhone(constell_name_coordinates, out stars_drawing_coordinates,
                    Azimuth0, Height0, Latitude, Longitude, T_GMST, F, Xcenter, Ycenter, CosHeight0, SinHeight0, mat);
                newConstelCoordinates.Coordinates = stars_drawing_coordinates;
                newConstelCoordinates.Name = newConstelName;
                DrawableConstellationsList.Add(newConstelCoordinates);

                // Lines are tested by their own endpoints, independent of the per-star screen
                // check below.
                ExctractDrawableConstellationLines(AddConstellation);   
                //Check if the constellation stars are visible from the view direction and draws them
                for (int cur_star = 0; cur_star < AddConstellation.Stars.Count; cur_star++)
                {
                    // Calculation of star coordinates
                    double Ra = AddConstellation.Stars[cur_star].rA;
                    double Dec = AddConstellation.Stars[cur_star].dEC;


                    // Each catalogue position is turned into the current apparent unit vector on
                    // every pass; the zeros fill the two trailing parameters.
                    Vec3D RA_Dec_stars = Apparent(Ra, Dec,0,0);
                //Calculation of the angle between the view direction and the star
                    double alpha = Math.Acos(Vec3D.Dot(RA_Dec_stars, e0));

                    // Per-star test against the view half-width, finer than the constellation cone
                    // test above.
                    if (alpha < ViewAngle)
                    {
                        Vector2 StarEquatorialCoordinates = new Vector2((float)RA_Dec_stars.GetElement(pol_index.phi), 
                                                                        (float)RA_Dec_stars.GetElement(pol_index.theta));
                        // Returns the horizontal coordinates and writes the screen position to the
                        // out argument; both go to the selection check.
                        Vector2 StarHorizontalCoordinates = QuavaDorGrid.ConvertFromPolarIntoPhone(StarEquatorialCoordinates, out stars_drawing_coordinates,
                            Azimuth0, Height0, Latitude, Longitude, T_GMST, F, Xcenter, Ycenter, CosHeight0, SinHeight0, mat);

                        // Selection runs before the screen-bounds check, so a star inside the view
                        // cone but off screen can still be picked or tracked.
                        CheckChoosenObject(stars_drawing_coordinates, RA_Dec_stars, StarHorizontalCoordinates, p, cur_star, false);
                        DrawableStar AddStar = new DrawableStar();
                        AddStar.Coordinates = stars_drawing_coordinates;
                        AddStar.StarClass = AddConstellation.Stars[cur_star].SpecClass;
                        AddStar.Size = AddConstellation.Stars[cur_star].magnitude;
                        // Label fallback: proper name, else Bayer designation, else an empty
                        // string, which Draw does not write.
                        if (AddConstellation.Stars[cur_star].Name.Length != 0)
                        {
                            AddStar.Name = AddConstellation.Stars[cur_star].Name;
                        }
                        else if (AddConstellation.Stars[cur_star].Bayer.Length != 0)
                        {
                            AddStar.Name = AddConstellation.Stars[cur_star].Bayer;
                        }
                        else
                        {
                            AddStar.Name = "";
                        }
                        //Drawing stars if they are inside the screen
                        if (!(stars_drawing_coordinates.X < 0 || stars_drawing_coordinates.Y < 0 ||
                             stars_drawing_coordinates.X > Xmax || stars_drawing_coordinates.Y > Ymax))
                        {
                            DrawableStarsList.Add(AddStar);
                        }
                        
                    }
                }
            }
            }
            // Passes false, so the selection search stays open for the body pass that Update runs
            // next.
            CheckIfSearchIsFinished(false);
        }
        
        /// <summary>
        /// When nothing is selected it clears the shared web state keys. The body pass, last in
        /// Update, also ends the search by clearing NewlySelectedObject and, when an object is
        /// selected, resets min_distance so the next touch starts fresh.
        /// </summary>
        private void CheckIfSearchIsFinished(bool IfPlanet)
        {
            if (!co.ifChoosen)
            {
                // Cleared so no earlier link position or page string remains in the application
                // state.
                appService.State["WebString"] = "";
                appService.State["WebRectangle"] = null;    
                if (IfPlanet)
                    NewlySelectedObject = false;
            }
            else if (IfPlanet)
            {
                NewlySelectedObject = false;
                min_distance = 1e+25;
            }
        }


        //Could be faster
        public Vector2 InternalIntoPhone(Vector2 invalue)
        {
            // Shifts a point from centre-origin coordinates to screen coordinates with the origin
            // at the top-left: with centre (240, 400), (0, 0) becomes (240, 400) and (-240, -400)
            // becomes (0, 0).
            return new Vector2()
            {
                X = invalue.X + Xcenter ,
                Y = invalue.Y + Ycenter                
            };
        }

        /// <summary>
        /// Returns a unit vector, which the visibility tests rely on since they take Acos of its
        /// dot product with e0; SetEpoch must have run so that PN and v_Earth are set.
        /// </summary>
        public Vec3D Apparent(double RA_Cat, double Dec_Cat, double mu_RA, double mu_Dec)
        {
            // Builds the catalogue unit vector from right ascension and declination in radians and
            // rotates it with PN.
            Vec3D star_coordinates = PN * new Vec3D(new Polar(RA_Cat, Dec_Cat));
            star_coordinates += v_Earth;
            // Rescaling removes the length change from adding v_Earth, so dot products stay valid
            // cosines.
            star_coordinates /= Vec3D.Norm(star_coordinates);
            return star_coordinates;
        }

        /// <summary>
        /// PN is the nutation matrix at T times the precession matrix from T_CatEquinox to T;
        /// v_Earth is Earth's Kepler velocity at T rotated from ecliptic to equatorial axes and
        /// divided by 173.14.
        /// </summary>
        private void SetEpoch(double T)
        {
            T_Epoch = T;
            PN = PrecNut.NutMatrix(T) * PrecNut.PrecMatrix_Equ(T_CatEquinox, T);
            v_Earth = Spheric.Ecl2EquMatrix(T) * Planets.KepVelocity(PlanetType.Earth, T) / 173.14;
        }
        /// <summary>
        /// Only stores the value; it takes effect at the next SetEpoch.
        /// </summary>
        private void SetCatEquinox(double T)
        {
            T_CatEquinox = T;
        }
        private void SetCatEpoch(double T)
        {
            T_CatEpoch = T;
        }
        /// <summary>
        /// Gives each constellation a bounding cone: the centre is the normalised mean of its star
        /// unit vectors and the radius is the largest angle from that centre to any star. Example:
        /// two stars 0.3 rad apart give a centre midway and a radius of 0.15 rad. Called only from
        /// Initialize.
        /// </summary>
        private void CalculateConstellationsBorders()
        {
        //Calculate center
            for (int current_constelation = 0; current_constelation < AllConstellations.Count; current_constelation++)
            {
                Vec3D center = new Vec3D(0, 0, 0);
                for (int current_star = 0; current_star < AllConstellations[current_constelation].Stars.Count; current_star++)
                {
                    double RA = AllConstellations[current_constelation].Stars[current_star].rA;
                    double Dec = AllConstellations[current_constelation].Stars[current_star].dEC;
                    Vec3D RA_Dec_stars = Apparent(RA, Dec, 0, 0);
                    center += RA_Dec_stars; 
                }
                // Dividing by the count does not change the direction; the following normalisation
                // alone fixes the length to 1.
                center /= AllConstellations[current_constelation].Stars.Count;
                center /= Vec3D.Norm(center);
            //Calculate radius
                double max_angle = 0;
                for (int current_star = 0; current_star < AllConstellations[current_constelation].Stars.Count; current_star++)
                {
                    double RA = AllConstellations[current_constelation].Stars[current_star].rA;
                    double Dec = AllConstellations[current_constelation].Stars[current_star].dEC;
                    Vec3D RA_Dec_stars = Apparent(RA, Dec, 0, 0);
                    RA_Dec_stars /= Vec3D.Norm(RA_Dec_stars);
                    
                    double alpha = Math.Acos(Vec3D.Dot(RA_Dec_stars, center));
                    // Keeps the largest star angle, so every star of the constellation lies within
                    // Angle of Center.
                    if (max_angle < alpha)
                    {
                        max_angle = alpha; 
                    }
                }
                ConstellationCoordinates AddConstellation = new ConstellationCoordinates();
                AddConstellation.Center = center;
                AddConstellation.Angle = max_angle;
                // Appended in constellation order, matching AllConstellations by index.
                ConstellationCoordinatesLists.Add(AddConstellation);
            }
        }

        /// <summary>
        /// StartPoint and EndPoint are parallel lists of indices into the constellation's Stars;
        /// entry p joins the two stars it names, so EndPoint needs at least StartPoint.Count
        /// entries.
        /// </summary>
        private void ExctractDrawableConstellationLines(Constellation Constell)
        {
            for (int p = 0; p < Constell.StartPoint.Count; p++)
            {
                int StarOne = Constell.StartPoint[p];
                int StarTwo = Constell.EndPoint[p];
                double Ra_one = Constell.Stars[StarOne].rA;
                double Dec_one = Constell.Stars[StarOne].dEC;
                double Ra_two = Constell.Stars[StarTwo].rA;
                double Dec_two = Constell.Stars[StarTwo].dEC;

            
                Vec3D RA_Dec_stars_one = Apparent(Ra_one, Dec_one,0,0);
                Vec3D RA_Dec_stars_two = Apparent(Ra_two, Dec_two,0,0);


                // A line is kept if either end is within ViewAngle of e0, so it still shows when
                // its other end lies off the view.
                bool result = CheckIfLineWithinVisiabilityView(RA_Dec_stars_one, RA_Dec_stars_two);
                if (result == true)
                {
                    // translation to screen
                    Vector2 stars_drawing_coordinates;
                    Vector2 stars_drawing_coordinates_two;
                    // This overload takes both endpoints and writes both screen points in one
                    // call.
                    QuavaDorGrid.ConvertFromPolarIntoPhone(
                        new Vector2((float)RA_Dec_stars_one.GetElement(pol_index.phi),
                                    (float)RA_Dec_stars_one.GetElement(pol_index.theta)),
                        new Vector2((float)RA_Dec_stars_two.GetElement(pol_index.phi),
                                    (float)RA_Dec_stars_two.GetElement(pol_index.theta)),
                        out stars_drawing_coordinates, out stars_drawing_coordinates_two,
                        Azimuth0, Height0, Latitude, Longitude, T_GMST, F, Xcenter, Ycenter, CosHeight0, SinHeight0, mat);
                    DrawableConstellationLines ConstellationLine = new DrawableConstellationLines();
                    ConstellationLine.Start = stars_drawing_coordinates;
                    ConstellationLine.End = stars_drawing_coordinates_two;
                    DrawableConstellationLinesList.Add(ConstellationLine);
                }
            }
        }

        /// <summary>
        /// Tests each body, then the Moon, against the view, projects the visible ones to the
        /// screen and offers them to the selection check, then ends the selection search for this
        /// pass.
        /// </summary>
        private void ExtractDrawablePlanetsSunAndMoon()
        {
            DrawablePlanetsSunAndMoonList.Clear();
            // PlanetsAndSunName is indexed with the same p, so the coordinates must follow its
            // order and hold at most ten entries.
            for (int p = 0; p < PlanetsAndSunCoordinates.Length; p++)
            {
                Vec3D current_coordinates = PlanetsAndSunCoordinates[p];
                
                // Normalised so that the dot product with e0 is a cosine.
                current_coordinates /= Vec3D.Norm(current_coordinates);
                double alpha = Math.Acos(Vec3D.Dot(current_coordinates, e0));
            if (Math.Abs(alpha) < Math.Abs(ViewAngle))
            {
                Vector2 CurPlanetOnPhone,CurPlanetHorizontal;
                Vector2 CurPlanetEquatorial = new Vector2((float)current_coordinates.GetElement(pol_index.phi), (float)current_coordinates.GetElement(pol_index.theta));
                CurPlanetHorizontal = QuavaDorGrid.ConvertFromPolarIntoPhone(CurPlanetEquatorial, out CurPlanetOnPhone,
                    Azimuth0, Height0, Latitude, Longitude, T_GMST, F, Xcenter, Ycenter, CosHeight0, SinHeight0, mat);
                    // translation to screen
                DrawablePlanetsSunAndMoon AddThis = new DrawablePlanetsSunAndMoon();
                AddThis.Coordinates = CurPlanetOnPhone;
                // The same index goes to CheckChoosenObject as the list number, which
                // DrawSelectedObject later uses to look up the name and PlanetDistance.
                AddThis.Name = PlanetsAndSunName[p];
                DrawablePlanetsSunAndMoonList.Add(AddThis);
                CheckChoosenObject(CurPlanetOnPhone, current_coordinates, CurPlanetHorizontal, 0, p, true);
            }
            }//end forOfPlanets

            //Operations with Moon
            Vec3D moon_current_coordinates = MoonCoordinates;
            moon_current_coordinates /= Vec3D.Norm(moon_current_coordinates);
            double alpha_moon = Math.Acos(Vec3D.Dot(moon_current_coordinates, e0));
            if (Math.Abs(alpha_moon) < Math.Abs(ViewAngle))
            {
                Vector2 MoonOnPhone;
                Vector2 MoonEquatorial = new Vector2((float)moon_current_coordinates.GetElement(pol_index.phi), (float)moon_current_coordinates.GetElement(pol_index.theta));
               Vector2 MoonHorizontal = QuavaDorGrid.ConvertFromPolarIntoPhone(MoonEquatorial, out MoonOnPhone,
                   Azimuth0, Height0, Latitude, Longitude, T_GMST, F, Xcenter, Ycenter, CosHeight0, SinHeight0, mat);
                // translation to screen
                DrawablePlanetsSunAndMoon Moon = new DrawablePlanetsSunAndMoon();
                Moon.Coordinates = MoonOnPhone;
                Moon.Name = "Moon";
                DrawablePlanetsSunAndMoonList.Add(Moon);
                // List number 12 marks the Moon; DrawSelectedObject tests for 12 to show "Moon"
                // and its distance in kilometres instead of a PlanetDistance entry.
                CheckChoosenObject(MoonOnPhone, moon_current_coordinates, MoonHorizontal, 0, 12, true);
                
            }//end if for Moon
            // Passes true: this is the last extraction step in Update, so it clears
            // NewlySelectedObject and, if something is selected, resets min_distance.
            CheckIfSearchIsFinished(true);
        }

        // Check if lines are within the visiability view to draw it
        private bool CheckIfLineWithinVisiabilityView(Vec3D start, Vec3D end)
        {
            // Returns true when at least one endpoint is within ViewAngle of e0; a segment whose
            // ends both lie outside is dropped even if it crosses the view.
            bool res = false;
            double t_alpha = Math.Acos(Vec3D.Dot(start, e0));
            double t_alpha1 = Math.Acos(Vec3D.Dot(end, e0));
            if (t_alpha <= ViewAngle || t_alpha1 <= ViewAngle)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Paints the marker and info window for co if it was met in the last Update pass. Called
        /// each frame, it advances the circle pulse and window growth, and once the window is full
        /// size it writes the details and stores the Wiki link position and lookup string in the
        /// application state.
        /// </summary>
        public void DrawSelectedObject()
        {
            Color StarWindowcolor = Color.Aquamarine;
            if (NightMode)
                StarWindowcolor = Color.Red;
            
            
             
            // ifwithinVisiabilityView comes from the last extraction, so the marker disappears
            // when the object leaves the view and returns when it comes back.
            if (co != null && co.ifChoosen && co.ifwithinVisiabilityView)
            {
                // v1 to v4 are the ends of a vertical and a horizontal 20-pixel stroke forming a
                // cross on the object.
                Vector2 v1 = new Vector2();
                Vector2 v2 = new Vector2();
                Vector2 v3 = new Vector2();
                Vector2 v4 = new Vector2();
                v1.X = co.ObjectCoordinatesOnThePhone.X;
                v2.X = co.ObjectCoordinatesOnThePhone.X;
                v1.Y = co.ObjectCoordinatesOnThePhone.Y - 10;
                v2.Y = co.ObjectCoordinatesOnThePhone.Y + 10;
                v3.Y = co.ObjectCoordinatesOnThePhone.Y;
                v4.Y = co.ObjectCoordinatesOnThePhone.Y;
                v3.X = co.ObjectCoordinatesOnThePhone.X - 10;
                v4.X = co.ObjectCoordinatesOnThePhone.X + 10;
                //Animate the circle
                if (ifExtendedCircle)
                {
                    // Pulse between about 5 and 20 pixels in 0.7 steps: from 20 it takes 22 calls
                    // to drop to 4.6, then 23 calls to climb to 20.7, where it turns again.
                    CircleRadius += 0.7;
                    if (CircleRadius > 20)
                    {
                        ifExtendedCircle = false;
                    }
                }
                else
                {
                    CircleRadius -= 0.7;
                    if (CircleRadius < 5)
                    {
                        ifExtendedCircle = true;
                    }
                }
                //Checking if the StarWindow is inside the screen
                if (co.ObjectCoordinatesOnThePhone.X + StarWindowAttr.OffetFromStar + StarWindowAttr.StarWindowWidth > Xmax)
                    star_window_rectangle.X = (int)co.ObjectCoordinatesOnThePhone.X - StarWindowAttr.OffetFromStar - StarWindowAttr.StarWindowWidth;
                else
                    star_window_rectangle.X = (int)co.ObjectCoordinatesOnThePhone.X + StarWindowAttr.OffetFromStar;
                // The window sits OffetFromStar right of and below the object, but flips to the
                // left when it would pass Xmax and above when it would pass Ymax.
                if (co.ObjectCoordinatesOnThePhone.Y + StarWindowAttr.OffetFromStar + StarWindowAttr.StarWindowHeight > Ymax)
                    star_window_rectangle.Y = (int)co.ObjectCoordinatesOnThePhone.Y - StarWindowAttr.OffetFromStar - StarWindowAttr.StarWindowHeight;
                else
                    star_window_rectangle.Y = (int)co.ObjectCoordinatesOnThePhone.Y + StarWindowAttr.OffetFromStar;

                //Adding inflation
                if (star_window_rectangle.Width <= StarWindowAttr.StarWindowWidth)
                    star_window_rectangle.Width += StarWindowAttr.BoxInflateValue;
                // Width and height grow by BoxInflateValue per frame until they exceed the full
                // size; CheckChoosenObject zeroes them on each new pick, so the window reopens for
                // every selection.
                if (star_window_rectangle.Height <= StarWindowAttr.StarWindowHeight)
                    star_window_rectangle.Height += StarWindowAttr.BoxInflateValue;

            //Drawing windows
                spriteBatch.Draw(StarWindow, star_window_rectangle, StarWindowcolor);
                // A black inner rectangle inset by boxWidth on each side leaves a coloured frame
                // of that width.
                Rectangle inner_window = new Rectangle();
                inner_window.X = star_window_rectangle.X + StarWindowAttr.boxWidth;
                inner_window.Y = star_window_rectangle.Y + StarWindowAttr.boxWidth;
                inner_window.Width = star_window_rectangle.Width - 2 * StarWindowAttr.boxWidth;
                inner_window.Height = star_window_rectangle.Height - 2 * StarWindowAttr.boxWidth;
                spriteBatch.Draw(StarWindow, inner_window, Color.Black);
           

            //Draw Crest
                lineRenderer.DrawLine(spriteBatch, v1, v2, 1, Color.Red);
                lineRenderer.DrawLine(spriteBatch, v3, v4, 1, Color.Red);
                lineRenderer.DrawCircle(spriteBatch, co.ObjectCoordinatesOnThePhone, CircleRadius, 1, Color.Red);
                
                //Star window
                if (star_window_rectangle.Width > StarWindowAttr.StarWindowWidth &&
                    star_window_rectangle.Height > StarWindowAttr.StarWindowHeight)
                {
                    // Text is written only once both sides exceed the full window size.
                    if (!co.ifPlanet)
                    {
                        Vector2 star_str_c = new Vector2(star_window_rectangle.X + 10,
                            star_window_rectangle.Y + 10);
                        spriteBatch.DrawString(PlanetsFont, "Star", star_str_c, StarWindowcolor);
                        // co.ConstellationNumber and co.ListNumber index AllConstellations and its
                        // Stars as recorded in CheckChoosenObject.
                        String name = AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Name;
                        String bayer = AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Bayer;
                        String hr = AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].hR.ToString();
                        String cur_string = "Name: ";
                        String name_string;
                        if (name.Length == 0)
                        {
                             name_string = bayer;    
                        }
                        else
                        {
                            name_string = name;
                        }
                        Vector2 inc = new Vector2(star_window_rectangle.X + 10,
                                                    star_window_rectangle.Y + 40);
                        // Names longer than two characters get the Name label; when both name and
                        // Bayer are empty the hR number is shown; a one- or two-character Bayer is
                        // written in SymbolFont, raised 5 pixels.
                        if (name_string.Length > 2)
                            spriteBatch.DrawString(PlanetsFont, cur_string + name_string, inc, StarWindowcolor);
                        else if (name_string.Length == 0)
                        {
                            spriteBatch.DrawString(PlanetsFont, "HP: ", inc, StarWindowcolor);
                            name_string = hr;
                            spriteBatch.DrawString(PlanetsFont, name_string,
                                                    new Vector2(inc.X + 40, inc.Y),
                                                    StarWindowcolor);
                        }
                        else
                        {
                            spriteBatch.DrawString(PlanetsFont, "Bayer: ", inc, StarWindowcolor);
                            spriteBatch.DrawString(SymbolFont, name_string, new Vector2(inc.X + 70,inc.Y - 5), StarWindowcolor);
                        }
                        

                        String constel = "Constel.: " + AllConstellations[co.ConstellationNumber].Name;
                        Vector2 inc_constel = new Vector2(star_window_rectangle.X + 10,
                                                    star_window_rectangle.Y + 60);
                        spriteBatch.DrawString(PlanetsFont, constel, inc_constel, StarWindowcolor);
                        String EqCoordsofStar = "RA:";
                        // Radians times 57.29577951308232, which is 180/pi, give degrees, and
                        // dividing by 15 turns degrees into hours for HMMSSs. Example: pi radians
                        // gives 180 degrees, then 12 hours.
                        double RA = (57.29577951308232 * co.EquatorialCoordinates.X)/15;
                        EqCoordsofStar += new Angle(RA,
                        AngleFormat.HMMSSs);
                        EqCoordsofStar += "\nDec:";
                        EqCoordsofStar += new Angle(57.29577951308232*(co.EquatorialCoordinates.Y),
                        AngleFormat.DMMSSs);
                        Vector2 inc_eqcoord = new Vector2(star_window_rectangle.X + 10,
                                        star_window_rectangle.Y + 80);
                        spriteBatch.DrawString(PlanetsFont, EqCoordsofStar, inc_eqcoord, StarWindowcolor);
                        // Azimuth and height, like the equatorial values above, are the ones
                        // captured when the object was picked; later passes only move its screen
                        // position.
                        String HorCoordsOfStar = "Az:";
                        HorCoordsOfStar += new Angle(57.29577951308232 *co.HorCoordinates.X,
                            AngleFormat.DMMSSs);
                        HorCoordsOfStar += "\nh:";
                        HorCoordsOfStar += new Angle(57.29577951308232 * co.HorCoordinates.Y,
                            AngleFormat.DMMSSs);
                        Vector2 inc_horcoord = new Vector2(star_window_rectangle.X + 10,
                                        star_window_rectangle.Y + 120);
                        spriteBatch.DrawString(PlanetsFont, HorCoordsOfStar, inc_horcoord, StarWindowcolor);
                        
                        //Wiki
                        if ((AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Name.Length > 0 ||
                            AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Bayer.Length > 0) &&
                            AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Wiki)
                        {
                            // The link is shown only for stars with a name or Bayer designation
                            // and the Wiki flag; its underline spans the measured text width at
                            // the text's bottom edge.
                            String WikiString = "Wiki";
                            int WikiStrHor = star_window_rectangle.X + 10;
                            int WikiStrVerts = star_window_rectangle.Y + 160;
                            Vector2 inc_Wiki = new Vector2(WikiStrHor, WikiStrVerts);
                            spriteBatch.DrawString(PlanetsFont, WikiString, inc_Wiki, StarWindowcolor);
                            Vector2 point0 = new Vector2(WikiStrHor, WikiStrVerts + PlanetsFont.MeasureString(WikiString).Y),
                                    point1 = new Vector2(WikiStrHor + PlanetsFont.MeasureString(WikiString).X, WikiStrVerts + PlanetsFont.MeasureString(WikiString).Y);
                            lineRenderer.DrawLine(spriteBatch, point0, point1, 1, StarWindowcolor);
                            Vector2 WebVector = new Vector2();
                            Vector2 SignVector = PlanetsFont.MeasureString(WikiString);
                            WebVector.X = WikiStrHor + SignVector.X/2;
                            WebVector.Y = WikiStrVerts + SignVector.Y/2;
                            // Stores the centre of the Wiki label in screen pixels under
                            // WebRectangle, and the page string from GALSARELWebFilter under
                            // WebString, in the application state.
                            appService.State["WebRectangle"] = WebVector; 
                            String WikiPageSend = AlvoRia.GALSARELWebFilter.GetWebPage(
                                            AllConstellations[co.ConstellationNumber].Name,
                                            AllConstellations[co.ConstellationNumber].Stars[co.ListNumber].Bayer);
                            appService.State["WebString"] = WikiPageSend;
                        }
                        else
                        {
                            // Clears the string but leaves WebRectangle as it was.
                            appService.State["WebString"] = "";
                        }
            //Planet
                    }
                    else
                    {
                        String PlanetName;
                        // 12 is the Moon's list number from ExtractDrawablePlanetsSunAndMoon;
                        // other numbers index PlanetsAndSunName and PlanetDistance.
                        if (co.ListNumber != 12)
                            PlanetName = PlanetsAndSunName[co.ListNumber];
                        else
                            PlanetName = "Moon";
                        Vector2 planet_str_c = new Vector2(star_window_rectangle.X + 10, 
                            star_window_rectangle.Y + 10);
                        spriteBatch.DrawString(PlanetsFont, PlanetName, planet_str_c, StarWindowcolor);
                        String EqCoordsofPlanet = "RA:";
                        EqCoordsofPlanet += new Angle(57.29577951308232 * co.EquatorialCoordinates.X/15,
                        AngleFormat.HMMSSs);
                        EqCoordsofPlanet += "\nDec:";
                        EqCoordsofPlanet += new Angle(57.29577951308232 * (co.EquatorialCoordinates.Y),
                        AngleFormat.DMMSSs);
                        Vector2 inc_eqcoord = new Vector2(star_window_rectangle.X + 10,
                                                        star_window_rectangle.Y + 50);
                        spriteBatch.DrawString(PlanetsFont, EqCoordsofPlanet, inc_eqcoord, StarWindowcolor);
                        String HorCoordsOfPlanet = "Az:";
                        HorCoordsOfPlanet += new Angle(57.29577951308232 * co.HorCoordinates.X,
                            AngleFormat.DMMSSs);
                        HorCoordsOfPlanet += "\nh:";
                        HorCoordsOfPlanet += new Angle(57.29577951308232 *co.HorCoordinates.Y,
                            AngleFormat.DMMSSs);
                        Vector2 inc_horcoord = new Vector2(star_window_rectangle.X + 10,
                                        star_window_rectangle.Y + 90);
                        spriteBatch.DrawString(PlanetsFont, HorCoordsOfPlanet, inc_horcoord, StarWindowcolor);
                        String DistanceString;
                        // Planet distances come from PlanetDistance, labelled AU; the Moon's is
                        // the radial element of MoonCoordinates, labelled km; both are printed
                        // with four decimals.
                        if (co.ListNumber != 12)
                            DistanceString = "Distance: " + String.Format("{0:F4}",
                                PlanetDistance[co.ListNumber]) + " AU";
                        else
                            DistanceString = "Distance: " + String.Format("{0:F4}",
                                MoonCoordinates.GetElement(pol_index.r)) + " km";
                        Vector2 inc_radius = new Vector2(star_window_rectangle.X + 10,
                                       star_window_rectangle.Y + 130);
                        spriteBatch.DrawString(PlanetsFont, DistanceString, inc_radius, StarWindowcolor);
                        
                        //Wiki
                        String WikiString = "Wiki";
                        int WikiStrHor = star_window_rectangle.X + 10;
                        int WikiStrVerts = star_window_rectangle.Y + 150;
                        Vector2 inc_Wiki = new Vector2(WikiStrHor, WikiStrVerts);
                        spriteBatch.DrawString(PlanetsFont, WikiString, inc_Wiki, StarWindowcolor);
                        Vector2 point0 = new Vector2(WikiStrHor, WikiStrVerts + PlanetsFont.MeasureString(WikiString).Y),
                                point1 = new Vector2(WikiStrHor + PlanetsFont.MeasureString(WikiString).X, WikiStrVerts + PlanetsFont.MeasureString(WikiString).Y);
                        lineRenderer.DrawLine(spriteBatch, point0, point1, 1, StarWindowcolor);
                        Vector2 WebVector = new Vector2();
                        Vector2 SignVector = PlanetsFont.MeasureString(WikiString);
                        WebVector.X = WikiStrHor + SignVector.X/2;
                        WebVector.Y = WikiStrVerts + SignVector.Y/2;
                        appService.State["WebRectangle"] = WebVector;
                        // For bodies the link string is just the display name, with no web filter
                        // lookup.
                        appService.State["WebString"] = PlanetName;
                    }
                }
            }
        }

        /// <summary>
        /// Runs for every visible star and body. During a new selection it keeps the object closest
        /// to SelectedCoord within RadiusOfSensitivity, since min_distance carries the best
        /// distance across the whole pass; otherwise it recognises the already chosen object by
        /// kind and indices and refreshes its screen position and visibility flag.
        /// </summary>
        private void CheckChoosenObject(Vector2 ObjectCoord, Vec3D Object3DCoord, 
            Vector2 HorizontalCoordinate,
            int NumberInConstellList, int NumberInList,
            bool ifPlanet)
        {
            if (NewlySelectedObject)
            {
                // Euclidean pixel distance; for a touch at (100, 100) and an object at (103, 104)
                // it is 5.
                double Mu = Math.Sqrt(Math.Pow(SelectedCoord.X - ObjectCoord.X, 2) +
                    Math.Pow(SelectedCoord.Y - ObjectCoord.Y, 2));
                if (Mu < StarWindowAttr.RadiusOfSensitivity && Mu < min_distance)
                {
                    min_distance = Mu;
                    // Bodies store constellation number 0, matching the 0 that the body pass
                    // always passes, so the tracking branch below finds them again.
                    if (ifPlanet)
                        co.ConstellationNumber = 0;
                    else
                        co.ConstellationNumber = NumberInConstellList;
                    co.ListNumber = NumberInList;
                    co.ifPlanet = ifPlanet;
                    co.ifChoosen = true;
                    co.ObjectCoordinatesOnThePhone = ObjectCoord;
                    // Zero size restarts the window growth in DrawSelectedObject.
                    star_window_rectangle.Width = 0;
                    star_window_rectangle.Height = 0;
                    // Equatorial and horizontal coordinates are captured only here, at the pick;
                    // later passes update just the screen position.
                    co.EquatorialCoordinates = new Vector2((float)Object3DCoord.GetElement(pol_index.phi),
                                              (float)Object3DCoord.GetElement(pol_index.theta));
                    co.HorCoordinates = HorizontalCoordinate;

                }
            }
            else if (co != null && co.ifPlanet == ifPlanet && 
                co.ifChoosen == true && co.ConstellationNumber == NumberInConstellList
                && co.ListNumber == NumberInList) // Printing invariating coordinates
            {
                // Keeps the marker on the moving object and marks it as seen in this pass.
                co.ObjectCoordinatesOnThePhone = ObjectCoord;
                co.ifwithinVisiabilityView = true;
            }
        }
#endregion
    }
}
