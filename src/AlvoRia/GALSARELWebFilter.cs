/*
 * Builds encyclopedia page titles for stars from a constellation name and a one- or two-character
 * Greek-letter label. GetWebPage is the only public entry. It maps the label's first character to
 * a spelled-out Greek letter name, keeps any second character as a suffix, maps the constellation
 * to its genitive form and joins the two with an underscore. Both lookups are stateless static
 * tables, so calls can come in any order. Unknown inputs are not rejected: each lookup returns its
 * own marker text, which then lands inside the title.
 */
using System;

namespace AlvoRia
{
    public class GALSARELWebFilter
    {
        //converts costel name in nominative form to genitive form that wikipedia uses
        // Example: Pegasus -> Pegasi
        static private String GetGenitiveConstellName(String instring)
        { string Ret = ""; 
            // Matching is exact and case-sensitive, so "pegasus" or a name with extra spaces falls
            // through to the not-found branch, and the chain stops at the first equal name.
            // Two-word names arrive with a space and leave with an underscore, as in "Ursa Major"
            // giving "Ursae_Majoris". A null argument throws on the first Equals call.
            if (instring.Equals("Andromeda")) Ret = "Andromedae";
            else if (instring.Equals("Antlia")) Ret = "Antliae";
            else if (instring.Equals("Apus")) Ret = "Apodis";
            else if (instring.Equals("Aquarius")) Ret = "Aquarii";
            else if (instring.Equals("Aquila")) Ret = "Aquilae";
            else if (instring.Equals("Ara")) Ret = "Arae";
            else if (instring.Equals("Aries")) Ret = "Arietis";
            else if (instring.Equals("Auriga")) Ret = "Aurigae";
            else if (instring.Equals("Bootes")) Ret = "Bootis";
            else if (instring.Equals("Caelum")) Ret = "Caeli";
            else if (instring.Equals("Camelopardalis")) Ret = "Camelopardalis";
            else if (instring.Equals("Cancer")) Ret = "Cancri";
            else if (instring.Equals("Canes Venatici")) Ret = "Canum_Venaticorum";
            else if (instring.Equals("Canis Major")) Ret = "Canis_Majoris";
            else if (instring.Equals("Canis Minor")) Ret = "Canis_Minoris";
            else if (instring.Equals("Capricornus")) Ret = "Capricorni";
            else if (instring.Equals("Carina")) Ret = "Carinae";
            else if (instring.Equals("Cassiopeia")) Ret = "Cassiopeiae";
            else if (instring.Equals("Centaurus")) Ret = "Centauri";
            else if (instring.Equals("Cepheus")) Ret = "Cephei";
            else if (instring.Equals("Cetus")) Ret = "Ceti";
            else if (instring.Equals("Chamaeleon")) Ret = "Chamaeleontis";
            else if (instring.Equals("Circinus")) Ret = "Circini";
            else if (instring.Equals("Columba")) Ret = "Columbae";
            else if (instring.Equals("Coma Berenices")) Ret = "Comae_Berenices";
            else if (instring.Equals("Corona Australis")) Ret = "Coronae_Australis";
            else if (instring.Equals("Corona Borealis")) Ret = "Coronae_Borealis";
            else if (instring.Equals("Corvus")) Ret = "Corvi";
            else if (instring.Equals("Crater")) Ret = "Crateris";
            else if (instring.Equals("Crux")) Ret = "Crucis";
            else if (instring.Equals("Cygnus")) Ret = "Cygni";
            else if (instring.Equals("Delphinus")) Ret = "Delphini";
            else if (instring.Equals("Dorado")) Ret = "Doradus";
            else if (instring.Equals("Draco")) Ret = "Draconis";
            else if (instring.Equals("Equuleus")) Ret = "Equulei";
            else if (instring.Equals("Eridanus")) Ret = "Eridani";
            else if (instring.Equals("Fornax")) Ret = "Fornacis";
            else if (instring.Equals("Gemini")) Ret = "Geminorum";
            else if (instring.Equals("Grus")) Ret = "Gruis";
            else if (instring.Equals("Hercules")) Ret = "Herculis";
            else if (instring.Equals("Horologium")) Ret = "Horologii";
            else if (instring.Equals("Hydra")) Ret = "Hydrae";
            else if (instring.Equals("Hydrus")) Ret = "Hydri";
            else if (instring.Equals("Indus")) Ret = "Indi";
            else if (instring.Equals("Lacerta")) Ret = "Lacertae";
            else if (instring.Equals("Leo")) Ret = "Leonis";
            else if (instring.Equals("Leo Minor")) Ret = "Leonis_Minoris";
            else if (instring.Equals("Lepus")) Ret = "Leporis";
            else if (instring.Equals("Libra")) Ret = "Librae";
            else if (instring.Equals("Lupus")) Ret = "Lupi";
            else if (instring.Equals("Lynx")) Ret = "Lyncis";
            else if (instring.Equals("Lyra")) Ret = "Lyrae";
            else if (instring.Equals("Mensa")) Ret = "Mensae";
            else if (instring.Equals("Microscopium")) Ret = "Microscopii";
            else if (instring.Equals("Monoceros")) Ret = "Monocerotis";
            else if (instring.Equals("Musca")) Ret = "Muscae";
            else if (instring.Equals("Norma")) Ret = "Normae";
            else if (instring.Equals("Octans")) Ret = "Octantis";
            else if (instring.Equals("Ophiuchus")) Ret = "Ophiuchi";
            else if (instring.Equals("Orion")) Ret = "Orionis";
            else if (instring.Equals("Pavo")) Ret = "Pavonis";
            else if (instring.Equals("Pegasus")) Ret = "Pegasi";
            else if (instring.Equals("Perseus")) Ret = "Persei";
            else if (instring.Equals("Phoenix")) Ret = "Phoenicis";
            else if (instring.Equals("Pictor")) Ret = "Pictoris";
            else if (instring.Equals("Pisces")) Ret = "Piscium";
            else if (instring.Equals("Piscis Austrinus")) Ret = "Piscis_Austrini";
            else if (instring.Equals("Puppis")) Ret = "Puppis";
            else if (instring.Equals("Pyxis")) Ret = "Pyxidis";
            else if (instring.Equals("Reticulum")) Ret = "Reticuli";
            else if (instring.Equals("Sagitta")) Ret = "Sagittae";
            else if (instring.Equals("Sagittarius")) Ret = "Sagittarii";
            else if (instring.Equals("Scorpius")) Ret = "Scorpii";
            else if (instring.Equals("Sculptor")) Ret = "Sculptoris";
            else if (instring.Equals("Scutum")) Ret = "Scuti";
            else if (instring.Equals("Serpens")) Ret = "Serpentis";
            else if (instring.Equals("Sextans")) Ret = "Sextantis";
            else if (instring.Equals("Taurus")) Ret = "Tauri";
            else if (instring.Equals("Telescopium")) Ret = "Telescopii";
            else if (instring.Equals("Triangulum")) Ret = "Trianguli";
            else if (instring.Equals("Triangulum Australe")) Ret = "Trianguli_Australis";
            else if (instring.Equals("Tucana")) Ret = "Tucanae";
            else if (instring.Equals("Ursa Major")) Ret = "Ursae_Majoris";
            else if (instring.Equals("Ursa Minor")) Ret = "Ursae_Minoris";
            else if (instring.Equals("Vela")) Ret = "Velorum";
            else if (instring.Equals("Virgo")) Ret = "Virginis";
            else if (instring.Equals("Volans")) Ret = "Volantis";
            else if (instring.Equals("Vulpecula")) Ret = "Vulpeculae";
            else Ret = "Not found: " + instring;
            // An unmatched name comes back as "Not found: " followed by the input rather than as
            // an empty string, so a miss can't be detected by length; GetWebPage puts this text
            // after the underscore.
            return Ret;        
        }

        //converts stars' Bayer name to wikipedia style
        //A = Alpha, B = Beta, G = Gamma, D = Delta 
        //E = Epsilon, Z = Zeta, H = Eta, Q = Theta 
        //I = Iota, K = Kappa, L = Lambda, M = Mu
        //N = Nu, X = Xi, O = Omicron, P = Pi 
        //R = Rho, S = Sigma, T = Tau, U = Upsilon
        //J = Phi, C = Chi, Y = Psi, W = Omega
        static private String GetGreekStarName (Char ch)
        {string Ret="";
        // The character goes through a one-character string because the switch below lists only
        // lower-case letters; lowering first lets 'A' and 'a' both give "Alpha".
        String s = ch.ToString();
        s = s.ToLower();
        // The parameter is overwritten with the lowered character, so from here on ch is the value
        // the switch tests.
        ch = s[0];
        // Only the 24 letters listed match; others such as 'f' or 'v', digits and symbols reach
        // the default.
        switch (ch)
        {
            case 'a': Ret = "Alpha"; break;
            case 'b': Ret = "Beta"; break;
            case 'g': Ret = "Gamma"; break;
            case 'd': Ret = "Delta"; break;
            case 'e': Ret = "Epsilon"; break;
            case 'z': Ret = "Zeta"; break;
            case 'h': Ret = "Eta"; break;
            case 'q': Ret = "Theta"; break;
            case 'i': Ret = "Iota"; break;
            case 'k': Ret = "Kappa"; break;
            case 'l': Ret = "Lambda"; break;
            case 'm': Ret = "Mu"; break;
            case 'n': Ret = "Nu"; break;
            case 'x': Ret = "Xi"; break;
            case 'o': Ret = "Omicron"; break;
            case 'p': Ret = "Pi"; break;
            case 'r': Ret = "Rho"; break;
            case 's': Ret = "Sigma"; break;
            case 't': Ret = "Tau"; break;
            case 'u': Ret = "Upsilon"; break;
            case 'j': Ret = "Phi"; break;
            case 'c': Ret = "Chi"; break;
            case 'y': Ret = "Psi"; break;
            case 'w': Ret = "Omega"; break;
            // The miss text is an ordinary string, so GetWebPage builds a title such as "Star name
            // not found_Pegasi" instead of failing.
            default:  Ret = "Star name not found"; break;
        }
            return Ret;
        }


        //returns web page name made out of two parameters
        public static String GetWebPage(String constel, String Bayer)
        {
            String WebPage = "";//out of Bayer for star
            String GreekLetter = "";
            String Constellation = "";

            // The block runs when either argument is non-empty, so only both empty returns the
            // empty title. With just the label empty the result is "_" plus the genitive, and with
            // just the constellation empty it ends in "Not found: ". A null argument throws a
            // NullReferenceException when its Length is read.
            if ((constel.Length!=0) || (Bayer.Length!=0))
            {
                // A one-character label gives just the Greek name: GetWebPage("Orion", "b")
                // returns "Beta_Orionis".
                if (Bayer.Length==1)
                {
                    GreekLetter = GetGreekStarName(Bayer[0]);
                }
                else if (Bayer.Length==2)
                {
                    GreekLetter = GetGreekStarName(Bayer[0]);
                    // The second character is kept unchanged after the name, so ("Centaurus",
                    // "a1") gives "Alpha1_Centauri".
                    Char c = Bayer[1];
                    GreekLetter += c;
                }
                // The constellation lookup runs whatever the label length was, so a label of three
                // or more characters leaves GreekLetter empty and ("Lyra", "abc") gives "_Lyrae".
                Constellation = GetGenitiveConstellName(constel);
                WebPage = GreekLetter + "_" + Constellation;
            }
            return WebPage;
        }
    }
}
