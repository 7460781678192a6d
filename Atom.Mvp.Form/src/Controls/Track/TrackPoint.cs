/*
 * Holds a track point as planar X/Y coordinates, which can also be derived from a latitude and
 * longitude given in degrees. Each latitude or longitude assignment reprojects both current angles
 * into X (easting) and Y (northing) through the private conversion. Assigning X or Y directly
 * leaves the angles unchanged, and the next angle assignment overwrites X and Y. Normalize and
 * Clone work on X and Y only.
 */
using System;

namespace Atom.Mvp.Form.Controls.Track
{
    /// <summary>
    /// Point d'un trajectoire.
    /// </summary>
    public class TrackPoint
    {
        #region Attributs

        /// <summary>
        /// Angles in degrees; the conversion reads them through the public getters.
        /// </summary>
        private double _latidude;
        private double _longitude;

        #endregion

        #region Accesseurs

        /// <summary>
        /// Abscisse curvilligne.
        /// </summary>
        public double Distance
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the planar coordinates directly; latitude and longitude stay at 0 and are not
        /// derived from them.
        /// </summary>
        public TrackPoint(double xValue, double yValue)
        {
            X = xValue;
            Y = yValue;
        }

        public TrackPoint()
        {
        }

        public double X
        {
            get;
            set;
        }

        public double Y
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the latidude.
        /// </summary>
        /// <value>La latidude.</value>
        public double Latidude
        {
            get => _latidude;
            set
            {
                _latidude = value;
                // Runs with the current longitude, so when both angles are assigned one after the
                // other the first call projects a mixed point and only the second result is kept.
                Convert_latLong_To_xy_Lambert93();
            }
        }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>La longitude.</value>
        public double Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                Convert_latLong_To_xy_Lambert93();
            }
        }

        #endregion

        #region Public Methodes

        /// <summary>
        /// Copies only X and Y; Distance and both angles of the copy stay at 0.
        /// </summary>
        public TrackPoint Clone()
        {
            return new TrackPoint(X, Y);
        }
        /// <summary>
        /// Normalise le point, c'est à dire ramène à un vecteur de norme 1.
        /// </summary>
        public void Normalize()
        {
            var vectPoint = 0.0;
            // Euclidean norm: (3, 4) gives 5 and the point becomes (0.6, 0.8); for (0, 0) both
            // divisions are 0/0 and X and Y become NaN.
            vectPoint = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));

            this.X /= vectPoint;
            this.Y /= vectPoint;
        }


        public override string ToString()
        {
            // Numbers follow the current culture's formatting, so under a French culture 1.5
            // prints as 1,5.
            return "E : " + X.ToString() + " , " + "N : " + Y.ToString();
        }

        #endregion

        #region Méthodes privées

        private void Convert_latLong_To_xy_Lambert93()
        {
            // input longitude, latitude
            // output x, y
            double Long = (Longitude * Math.PI) / 180;
            // Degrees to radians, e.g. 45 becomes π/4 ≈ 0.7854.
            double Lat = (Latidude * Math.PI) / 180;

            // Ellipsoïde GRS80
            double a = 6378137;
            double b = 6356752.314;
            double e2 = (a * a - b * b) / (a * a);
            // N is the radius of curvature in the prime vertical at this latitude; it places the
            // point on the ellipsoid in 3D Cartesian coordinates.
            double N = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(Lat), 2));

            // Coordonnées cartésiennes
            double xCart = N * Math.Cos(Lat) * Math.Cos(Long);
            double yCart = N * Math.Cos(Lat) * Math.Sin(Long);
            double zCart = N * (1 - e2) * Math.Sin(Lat);

            // Translation vers le système NTF
            double xNtf = xCart + 168;
            double yNtf = yCart + 60;
            double zNtf = zCart + -320;

            // Ellipsoïde Clarke 1880 IGN
            double aClarke = 6378249.2;
            double bClarke = 6356515;
            double e2Clarke = (aClarke * aClarke - bClarke * bClarke) / (aClarke * aClarke);
            double epsilon = Math.Pow(10, -10);

            double p = Math.Sqrt(xNtf * xNtf + yNtf * yNtf);
            // Latitude on the second ellipsoid is found by iteration: PHIit12 is a first estimate,
            // and each pass recomputes the latitude from the previous value until two successive
            // values differ by less than 1e-10 radians.
            double PHIit12 = Math.Atan(zNtf / p * (1 - aClarke * e2Clarke / Math.Sqrt(xNtf * xNtf + yNtf * yNtf + zNtf * zNtf)));
            double PHIit1 = Math.Atan(zNtf / p / (1 - aClarke * e2Clarke * (Math.Cos(PHIit12) / p) * (1 - e2Clarke * Math.Pow(Math.Sin(PHIit12), 2))));
            while (!(Math.Abs(PHIit1 - PHIit12) < epsilon))
            {
                PHIit12 = PHIit1;
                PHIit1 = Math.Atan(zNtf / p / (1 - aClarke * e2Clarke * Math.Cos(PHIit12) / Math.Sqrt((xNtf * xNtf + yNtf * yNtf) * (1 - e2Clarke * Math.Pow(Math.Sin(PHIit12), 2)))));
            }
            double PHIit = PHIit1;
            // Longitude in the translated frame, taken from the Cartesian Y/X ratio.
            double thet = Math.Atan(yNtf / xNtf);

            // Projection conique conforme
            double n = 0.7289686274;
            double C1 = 11745793.39;
            double R1 = 600000;
            double ee = Math.Sqrt(e2Clarke);
            double LamdaC = 0.04079234433198;
            // D1 is the isometric latitude; the conic formulas scale it by the exponent n, measure
            // longitude from LamdaC, and then offset easting by R1 and northing by the constant
            // placed before C1.
            double D1 = Math.Log(Math.Tan(Math.PI / 4 + PHIit / 2) * Math.Pow((1 - ee * Math.Sin(PHIit)) / (1 + ee * Math.Sin(PHIit)), ee / 2));
            double ecs = R1 + C1 * Math.Exp(-n * D1) * Math.Sin(n * (thet - LamdaC));
            double nrt = 8199695.768 - C1 * Math.Exp(-n * D1) * Math.Cos(n * (thet - LamdaC));

            X = ecs;
            Y = nrt;
        }

        #endregion
    }
}
