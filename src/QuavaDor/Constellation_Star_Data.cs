/*
 * Defines fixed star and constellation records for the sky map. A Star converts catalogue right
 * ascension and declination from their parts into radians when it is built and keeps only the
 * first character of the spectral string. A Constellation holds a star list and two index lists
 * exactly as given, without checking their lengths or ranges. GALSARELConstellations exposes a
 * static read-only field typed as a list of constellations.
 */
using System;
using System.Collections.Generic;

namespace QuavaDor
{
    /// <summary>
    /// Klasse zur Definition eines Sternes mit den Sternkoordinaten und der Sternnummer im HR-Katalog
    ///     Hier sind die im Tagebuch gespeicherten Sterne hinterlegt
    ///         (+ links für Wiki-Seiten)
    /// </summary>
    struct Star
    {
        /// <summary>
        ///     ob Stern geeignet für die Wikipedia-Seite wäre
        /// </summary>
        public readonly bool Wiki;          
        /// <summary>
        ///     HR (Bright Star Catalog) Nummer
        /// </summary>
        public readonly int hR;             
        private readonly string properName;  // proper star name
        private readonly string bayer;          // Bayer designation   
        /// <summary>
        ///     Rektensension
        /// </summary>
        public readonly double rA;             
        /// <summary>
        ///     Deklination
        /// </summary>
        public readonly double dEC;            
        /// <summary>
        ///     Magnitude
        /// </summary>
        public readonly float magnitude;       
        /// <summary>
        ///     Spektralklasse
        /// </summary>
        public readonly char SpecClass;    
    
       
        /// <summary>
        /// Konstruktor eines Sternes
        /// </summary>
        /// <param name="properName">proper star name</param>
        /// <param name="Bayer">Bayer designation</param>
        /// <param name="RAhour">rA hh</param>
        /// <param name="RAmin">rA mm</param>
        /// <param name="RAsec">rA ss.s</param>
        /// <param name="DECgrad">DEC hh</param>
        /// <param name="DECmin">DEC mm</param>
        /// <param name="DECsec">DEC ss.s</param>
        /// <param name="Magnitude">Magnitude</param>
        /// <param name="MKSpectralClass">Spektraltype</param>
        /// <param name="wiki">Wikipedia Seite existiert?</param>
        /// <param name="HR">HR-Nummer</param>
        /// <param name="PrmtDec">Eigengeschwindigkeit Dec  (in "/a)</param>
        /// <param name="PRmtRA">Eigengeschwindigkeit RA (in s/a)</param>
        /// <param name="Parallax">Parallax(in ")</param> 
        public Star(bool Wiki, int HR, string ProperName, string Bayer, int RAhour, int RAmin, float RAsec, int DECgrad, int DECmin, float DECsec, float PrmtRA, float PrmtDec, float Parallax, float Magnitude, string MKSpectralClass)
        {
            this.Wiki = Wiki;
            properName = ProperName;
            bayer = Bayer;
            // RA is stored in radians: the Ddd value is multiplied by 15 and then by π/180, so a
            // value of 6 from Ddd becomes 90 and then π/2 ≈ 1.5708.
            rA = 15 * AlnoVio.GALSARELMath.Ddd(RAhour, RAmin, RAsec) * (Math.PI / 180);  // in Bogenmass umrechnen
            // Declination gets the same π/180 factor but not the factor of 15.
            dEC = AlnoVio.GALSARELMath.Ddd(DECgrad, DECmin, DECsec) * (Math.PI / 180);
            hR = HR;
            magnitude = Magnitude;
            // Only the first character is kept, so MKSpectralClass must be non-empty. An empty
            // string throws IndexOutOfRangeException and null throws NullReferenceException.
            SpecClass = MKSpectralClass[0];
        }

        /// <summary>
        /// Getter für proper Star name 
        /// </summary>
        public string Name { get { return properName; } }

        /// <summary>
        /// Getter für Bayer designiation
        /// </summary>
        public string Bayer { get { return bayer; } }
    }

    /// <summary>
    ///     struct zur Definition eines Sternbildes
    /// </summary>
    struct Constellation
    {
        /// <summary>
        /// Name des Sternbildes
        /// </summary>
        private readonly string name;
        /// <summary>
        /// readonly fixes only which list is held. The list's contents can still change, and in a
        /// default Constellation all three lists are null.
        /// </summary>
        private readonly System.Collections.Generic.IList<Star> ConstellationStars;     // Beinhaltet alle Sterne des Sternbildes
        private readonly System.Collections.Generic.IList<int> ConstellationLineStart;  // Linienstart für graphische Errechnung mit Linien
        private readonly System.Collections.Generic.IList<int> ConstellationLineEnd;    // Linienende für graphische Errechnung mit Linien
        
        /// <summary>
        /// Konstruktor des Sternbildes
        /// </summary>
        /// <param name="Name">Name des Sternbildes</param>
        /// <param name="ConstellationStars"> Beinhaltet alle wichtigen (Spektralklasse) Sterne des Sternbildes</param>
        /// <param name="ConstellationLineStart">Linienstart für graphische Errechnung mit Linien</param>
        /// <param name="ConstellationLineEnd">Linienende für graphische Errechnung mit Linien</param>
        public Constellation(string Name, System.Collections.Generic.IList<Star> ConstellationStars, System.Collections.Generic.IList<int> ConstellationLineStart, System.Collections.Generic.IList<int> ConstellationLineEnd)
        {            
            // The lists are stored by reference, so later changes to the caller's lists show
            // through Stars, StartPoint and EndPoint.
            this.name = Name;
            this.ConstellationStars = ConstellationStars;
            this.ConstellationLineStart = ConstellationLineStart;
            this.ConstellationLineEnd = ConstellationLineEnd;
        }
        
        /// <summary>
        /// getter für Constellation name
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// getter für alle Stars
        /// </summary>
        public System.Collections.Generic.IList<Star> Stars { get { return ConstellationStars; } }

        /// <summary>
        /// getter für Constellation StartPoint
        /// </summary>
        public System.Collections.Generic.IList<int> StartPoint { get { return ConstellationLineStart; } }
        
        /// <summary>
        /// getter für Constellation EndPoint
        /// </summary>
        public System.Collections.Generic.IList<int> EndPoint { get { return ConstellationLineEnd; } }
    }

    /// <summary>
    /// Klasse zur Zusammenführung von Constellationen, Units (in definiert) und charts
    /// </summary>
    partial class GALSARELConstellations
    {
        /// <summary>
        /// Liste aller Sternbilder
        /// </summary>
        public static readonly System.Collections.Generic.IList<Constellation> AllConstellations;
    }
}
