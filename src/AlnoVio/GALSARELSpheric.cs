/*
 * Holds spherical-astronomy conversions, with angles in radians. It rotates between equatorial and
 * ecliptic axes for a given T, and between equatorial (hour angle, declination) and horizontal
 * (azimuth, altitude) coordinates for a latitude. It also converts between equatorial and standard
 * plane coordinates about a centre point, and gives the observer's geocentric position on the
 * reference ellipsoid. Equ2Hor and Hor2Equ build a Vec3D from a Polar, rotate it with Mat3D and
 * read the angles back, so each reverses the other.
 */
using System;

namespace AlnoVio
{
	enum AngleFormat { Dd, DMM, DMMm, DMMSS, DMMSSs, HMMSSs };
	enum TimeFormat { None, DDd, HHh, HHMM, HHMMSS };
	enum PlanetType { Sun, Mercury, Venus, Earth, Mars, Jupiter, Saturn, Uranus, Neptune, Pluto };
	
	enum pol_index 
	{
		phi, 
		theta, 
		r
	}

	enum index 
	{
		x, 
		y, 
		z
	}

	class Spheric
	{
		public static Mat3D Equ2EclMatrix(double T)
		{
			double eps;
			// This is the mean obliquity of the ecliptic: arcsecond terms in T are divided by
			// 3600, subtracted from 23.43929111 degrees and converted to radians, so T = 0 gives
			// about 0.40909 rad.
			eps = ((23.43929111 - (46.815 + (0.00059 - 0.001813 * T) * T) * T / 3600) * Math.PI / 180);
			Mat3D mtx = Mat3D.R_x(eps);

			return mtx;
		}


		public static Mat3D Ecl2EquMatrix(double T)
		{
			Mat3D mtx = Equ2EclMatrix(T);
			// Rotation matrices are orthogonal, so the transpose is the inverse rotation.
			return Mat3D.Transp(ref mtx);
		}


		public static void Equ2Hor(double Dec, double tau, double lat, out double h, out double Az)
		{
			/// Equatorial2Horizontal
			/// Allows to convert equatorial coordinates to horizontal coordinates
			/// @param Dec declination
			/// @param tau hour angle
			/// @param lat geographic latitude
			/// @ret Az,h azimuth/angle

			Vec3D equ, hor;

			// Construct spherical Ccoordinates
			Polar p = new Polar(tau, Dec);

			// Construct equ. vector 
			equ = new Vec3D(ref p);

			// Convert to hor. vector
			hor = Mat3D.R_y(Math.PI / 2 - lat) * equ;

			// The angles are read back from the rotated vector, with phi as azimuth and theta as
			// altitude.
			Az = hor.GetElement(pol_index.phi);
			h = hor.GetElement(pol_index.theta);
		}


		public static void Hor2Equ(double h, double Az, double lat, out double Dec, out double tau)
		{
			/// Horizontal2Equatorial
			/// Allows to convert horizontal coordinates to equatorial
			/// @param h angle
			/// @param Az azimuth
			/// @param lat geographic latitude
			/// @ret Dec,tau decl./hour angle

			Vec3D equ, hor;

			Polar p = new Polar(Az, h);

			hor = new Vec3D(ref p);

			// Rotating by the negated colatitude reverses the tilt applied in Equ2Hor.
			equ = Mat3D.R_y(-(Math.PI / 2 - lat)) * hor;

			tau = equ.GetElement(pol_index.phi);
			Dec = equ.GetElement(pol_index.theta);
		}

		public static Vec3D Site(double lambda, double phi)
		{
			/// Site
			/// Calculates the vector to the current observer position  
			/// @param lambda longitude
			/// @param phi latitude
			/// @ret vector to currebt observer position

			double aux, cos_fip, sin_fip, RN;

			const double RE = 6378.137;   /* Earth'equatorial radius, km */

			// enne is the flattening and e2 the squared eccentricity, and e2 equals 2·enne −
			// enne².
			const double enne = 0.00335281313617095;

			const double e2 = 0.00669438499958795;

			cos_fip = Math.Cos(phi);
			sin_fip = Math.Sin(phi);
			// RN is the radius of curvature in the prime vertical; at phi = 0 it equals RE, which
			// gives (RE cos lambda, RE sin lambda, 0).
			RN = RE / Math.Sqrt(1 - e2 * (sin_fip * sin_fip));
			aux = RN * cos_fip;

			return (new Vec3D (aux * Math.Cos(lambda), aux * Math.Sin(lambda), (1 - enne) * (1 - enne) * RN * sin_fip));
		}

		public static void StdEqu(double RA0, double Dec0, double X, double Y, out double RA, out double Dec)
		{
			/// StdEqu
			/// Allows to convert cardinal coordinates to Equatorial Ones
			/// @param RA0 right ascension of the cardinal point
			/// @param Dec0 declination of the cardinal point
			/// @param X,Y Standard Coordinates
			/// @ret RA,Dec right ascension/declination

			RA = RA0 + Math.Atan(-X / (Math.Cos(Dec0) - Y * Math.Sin(Dec0)));
			// Using Atan rather than Atan2 keeps RA within π/2 of RA0.
			Dec = Math.Asin((Math.Sin(Dec0) + Y * Math.Cos(Dec0)) / Math.Sqrt(1 + X * X + Y * Y));
		}

		public static void EquStd(double RA0, double Dec0, double RA, double Dec, out double X, out double Y)
		{
			/// EquStd
			/// Allows to convert Equatorial coordinates to cardinal
			/// @param RA0 right ascension of the cardinal point
			/// @param Dec0 declination of the cardinal point
			/// @param RA,Dec right ascension/declination
			/// @ret X,Y standard coordinates

			double aux;
			// aux is the cosine of the angular distance from the centre point; with RA = RA0 and
			// Dec = Dec0 it is 1, and X = Y = 0.
			aux = Math.Cos(Dec0) * Math.Cos(Dec) * Math.Cos(RA - RA0) + Math.Sin(Dec0) * Math.Sin(Dec);
			X = -Math.Cos(Dec) * Math.Sin(RA - RA0) / aux;
			Y = -(Math.Sin(Dec0) * Math.Cos(Dec) * Math.Cos(RA - RA0) - Math.Cos(Dec0) * Math.Sin(Dec)) / aux;
		}

	}
}
