/*
 * Accumulates a perturbation series for SunPos: Init fixes T and the two mean anomalies, and each
 * Term adds, for u = I*M + i*m, (c cos u + s sin u) * T^iT to the longitude, radius and latitude
 * sums that dl, dr and db return.
 */
using System;

namespace AlnoVio
{
    class Pert
    {
        private double m_T, m_M, m_m;
        private double m_dl, m_dr, m_db;

        public void Init(double T, double M, int I_min, int I_max, double m, int i_min, int i_max)
        {
            m_T = T;
            m_M = M;
            m_m = m;
            m_dl = m_dr = m_db = 0.0;
        }

        public void Term(int I, int i, int iT, double dlc, double dls, double drc, double drs, double dbc, double dbs)
        {
            double u = I * m_M + i * m_m;
            double f = Math.Pow(m_T, iT), c = f * Math.Cos(u), s = f * Math.Sin(u);
            m_dl += dlc * c + dls * s;
            m_dr += drc * c + drs * s;
            m_db += dbc * c + dbs * s;
        }

        public double dl() { return m_dl; }
        public double dr() { return m_dr; }
        public double db() { return m_db; }
    }
}
