/*
 * Computes and draws the horizon line for the current view. DrawHorizon stores the view centre and
 * view angle and precomputes unit vectors and the projection scale. Update decides whether the
 * horizon lies within the view and projects one point of it to screen pixels. Draw then renders a
 * full-width line at that height with a cardinal letter. Initialize must run before DrawHorizon so
 * that the screen radius used for scaling is set, and DrawHorizon must run before Update on each
 * tick.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AlnoVio;

namespace QuavaDor
{
    // Работает так, будто предметы отражаются в воображаемом зеркале, 
    // и в нем изображается горизонт текущего положения глаза

    class GALSARELHorizon
    {
        SpriteFont HorizonFont;
        public SpriteBatch spriteBatch { get; set; }
        public bool NightMode { get; set; }
        public ContentManager content { get; set; }
        public bool Visible { get; set; }

        //Mirror's parameters:
        double Azimuth0;
        double Height0;
        double ViewAngle;
        double F; 			// Distance to and size of the Mirror
        double Radius;

        /// <summary>
        /// These hold the direction of view and its foot on the horizon (same azimuth, height 0),
        /// plus the fixed cardinal directions at height 0, all built as Vec3D from Polar azimuth
        /// and height.
        /// </summary>
        Vec3D e0;
        Vec3D e_horison;
        Vec3D e_north, e_south, e_west, e_east;

        //Screen Coordinates:
        int Xcenter;
        int Ycenter;

        /// <summary>
        /// Set by Update; Draw skips everything while the horizon is outside the view.
        /// </summary>
        bool IfVisible;

        string Cordinal;

        Vector2 HorisonCoordinates;

        double CosHeight0;
        double SinHeight0;

        LineRenderer lineRenderer;


        public GALSARELHorizon()
        {
            // Getting initial azimuthal and height coordinates of the eye
            // ::: THEY ARE SUBJECTED TO BE CHANGED :::
            Azimuth0 = 0;
            Height0 = 0;
            ViewAngle = 0;
            
            e_horison = new Vec3D(new Polar(0, 0));
            e0 = new Vec3D(new Polar(0, 0));

            e_north = new Vec3D(new Polar(0.0, 0.0));
            e_south = new Vec3D(new Polar(Math.PI, 0.0));
            e_west = new Vec3D(new Polar(Math.PI * 1.5, 0.0));
            e_east = new Vec3D(new Polar(Math.PI * 0.5, 0.0)); 

            Cordinal = "N";

            IfVisible = false;
            HorisonCoordinates = new Vector2();

            NightMode = false;
            Visible = true;
        }


        public void DrawHorizon(double Azimuth0, double Height0, double ViewAngle)
        {
            this.Azimuth0 = Azimuth0;
            this.Height0 = Height0;
            // F is scaled so that the half-diagonal Radius spans ViewAngle: on a 480×800 viewport
            // Radius is about 466.5, and a ViewAngle of π/12 gives F of about 1741 pixels.
            this.ViewAngle = ViewAngle;
            
            /// Some variables which are used in calculations of the projection, 
            /// to avoid recalculations for all objects
            
            F = (float)Math.Abs(Radius / Math.Tan(ViewAngle));

            e0 = new Vec3D(new Polar(Azimuth0, Height0));
            e_horison = new Vec3D(new Polar(Azimuth0, 0.0));

            CosHeight0 = Math.Cos(Height0);
            SinHeight0 = Math.Sin(Height0);
        }

        public void Initialize()
        {
            Xcenter = SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Width / 2;
            Ycenter = SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Height / 2;

            // Half the screen diagonal; if Initialize has not run before DrawHorizon, Radius and
            // therefore F stay 0.
            Radius = ((System.Math.Sqrt((Xcenter * Xcenter) + (Ycenter * Ycenter))));

            
        }

        public void LoadContent()
        {

            this.lineRenderer = new LineRenderer(SharedGraphicsDeviceManager.Current.GraphicsDevice);

            HorizonFont = content.Load<SpriteFont>("Arial");

        }

        public void Update()
        {
            if (!Visible) { return; }

            double Az = 0;
            double h = 0;
            // Rounding can push the dot product slightly above 1, and Acos would then return NaN
            // and hide the horizon; the clamp prevents that.
            double cosHorison = Vec3D.Dot(e_horison, e0);
            if (cosHorison > 1) { cosHorison = 1; }
            // The horizon is in view when its point under the view azimuth lies within ViewAngle
            // of the view centre.
            if (Math.Acos(cosHorison) <= ViewAngle) 
            {
                IfVisible = true;
                // Cardinal points are tried in the order N, W, S, E, and the first one within
                // ViewAngle is labelled; if none is, Az stays 0 and Cordinal keeps its previous
                // letter.
                if (Math.Acos(Vec3D.Dot(e_north, e0)) <= ViewAngle)
                {
                    Az = e_north.GetElement(pol_index.phi);
                    Cordinal = "N";
                }
                else if (Math.Acos(Vec3D.Dot(e_west, e0)) <= ViewAngle)
                {
                    Az = e_west.GetElement(pol_index.phi);
                    Cordinal = "W";  
                }
                else if (Math.Acos(Vec3D.Dot(e_south, e0)) <= ViewAngle)
                {
                    Az = e_south.GetElement(pol_index.phi);
                    Cordinal = "S"; 
                }
                else if (Math.Acos(Vec3D.Dot(e_east, e0)) <= ViewAngle)
                {
                    Az = e_east.GetElement(pol_index.phi);
                    Cordinal = "E";  
                }

                double cos_h = Math.Cos(h);
                double sin_h = Math.Sin(h);
                double cos_Az = Math.Cos(Az - Azimuth0);
                double sin_Az = Math.Sin(Az - Azimuth0);

                
                // Central projection onto a plane at distance F from the eye. With h = 0, Y
                // reduces to F·tan(Height0), so the line's height does not depend on which
                // cardinal point was chosen. Example: Height0 = 0.1 rad with F = 1741 puts the
                // line about 175 pixels below the centre.
                double cotan = ( CosHeight0 * cos_h * cos_Az + SinHeight0 * sin_h )/F;
                double X = (cos_h * sin_Az) / cotan;
                double Y = (SinHeight0 * cos_h * cos_Az - CosHeight0 * sin_h) / cotan;
                HorisonCoordinates.X = (float)X + Xcenter;
                HorisonCoordinates.Y = (float)Y + Ycenter;
                
                return;

            }
            IfVisible = false;
            return;
        }


        public void Draw()
        {
            if (!Visible) { return; }
            if (!IfVisible) { return; }

            // The line spans the full viewport width (2 × Xcenter) at the projected Y; only the
            // letter uses the projected X.
            Vector2 start = new Vector2(0,HorisonCoordinates.Y);
            Vector2 end = new Vector2(Xcenter * 2,HorisonCoordinates.Y);

            

            

            // Night mode swaps aqua for red in both the letter and the line.
            if (NightMode == false)
            {
                spriteBatch.DrawString(HorizonFont, Cordinal, HorisonCoordinates, Color.Aqua);

                
                lineRenderer.DrawLine(spriteBatch, start, end, 1, Color.Aqua);
                
            }
            else
            {
                spriteBatch.DrawString(HorizonFont, Cordinal, HorisonCoordinates, Color.Red);

                
                lineRenderer.DrawLine(spriteBatch, start, end, 1, Color.Red);
                

            }
            

        }
    }
}
