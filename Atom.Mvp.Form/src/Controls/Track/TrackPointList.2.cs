/*
 * Ordered list of track points that keeps a running distance along the polyline and maps a real
 * distance in metres onto the list. Every add goes through AddToList, which stores the new point's
 * cumulative distance from the previous point and marks the total length as stale;
 * TrackLenghtComputed recomputes the total on demand as a closed loop. RealTrackLenght must be set
 * by the caller: PositionAtDistance and GetIndexAtRealDistance scale metres by the computed length
 * over the real length, then binary-search the cumulative distances and interpolate between
 * neighbours.
 */
using Atom.Core;
using NLog;
using System;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Controls.Track
{
    public class TrackPointList : IEnumerable<TrackPoint>
    {
        /// <summary>
        /// A null logger until the constructor replaces it with the class logger.
        /// </summary>
        private Logger _logger = LogManager.CreateNullLogger();

        /// <summary>
        /// Set by every add, so the total length is recomputed on the next read.
        /// </summary>
        private bool _isNeedRecalculate = true;

        private List<TrackPoint> _pointsData;

        /// <summary>
        /// Loop length: the sum of all segments plus the closing segment from the last point back
        /// to the first.
        /// </summary>
        private double _computedLenght;

        /// <summary>
        /// Length in metres set by the caller, used as the divisor when real distances are scaled.
        /// </summary>
        private double _realTrackLenght;

        public TrackPointList()
        {
            _pointsData = new List<TrackPoint>();
            _logger = LogManager.GetCurrentClassLogger();
        }

        public int Count
        {
            get
            {
                if (_pointsData != null)
                    return _pointsData.Count;
                return 0;
            }
        }

        public double TrackLenghtComputed
        {
            get
            {
                if (_isNeedRecalculate)
                    ComputeRealDistances();
                return _computedLenght;
            }
        }

        public double RealTrackLenght
        {
            get => _realTrackLenght;

            set => _realTrackLenght = value;
        }

        #region XY points

        /// <summary>
        /// Scans all points; on an empty list the minima stay at positive infinity and the maxima
        /// at negative infinity.
        /// </summary>
        public void GetXYMinMax(ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            xMin = double.PositiveInfinity;
            xMax = double.NegativeInfinity;
            yMin = double.PositiveInfinity;
            yMax = double.NegativeInfinity;
            foreach (TrackPoint trackPoint in this)
            {
                if (trackPoint.X < xMin)
                    xMin = trackPoint.X;
                if (trackPoint.X > xMax)
                    xMax = trackPoint.X;
                if (trackPoint.Y < yMin)
                    yMin = trackPoint.Y;
                if (trackPoint.Y > yMax)
                    yMax = trackPoint.Y;
            }
        }

        /// <summary>
        /// Each point is cloned and added through AddXyPoint, so the cumulative distances are
        /// rebuilt in the copy; RealTrackLenght is copied across.
        /// </summary>
        public TrackPointList Clone()
        {
            TrackPointList cloneTrackPoints = new TrackPointList();
            foreach (TrackPoint aPoint in this)
            {
                cloneTrackPoints.AddXyPoint(aPoint.Clone());
            }

            cloneTrackPoints.RealTrackLenght = RealTrackLenght;
            return cloneTrackPoints;
        }

        /// <summary>
        ///     Inverse le signe de la coordonnee Y de chaque point
        /// </summary>
        public void ReverseY()
        {
            // Mirroring the track keeps every segment length the same, so the stored distances
            // stay valid.
            foreach (TrackPoint trackPoint in this)
            {
                trackPoint.Y = -trackPoint.Y;
            }
        }

        /// <summary>
        ///     Inverse le signe de la coordonnee X de chaque point
        /// </summary>
        public void ReverseX()
        {
            // Mirroring the track keeps every segment length the same, so the stored distances
            // stay valid.
            foreach (TrackPoint trackPoint in this)
            {
                trackPoint.X = -trackPoint.X;
            }
        }

        /// <summary>
        ///     Ajoute un point
        /// </summary>
        /// <param name="aPoint"></param>
        public void AddXyPoint(TrackPoint aPoint)
        {
            AddToList(aPoint);
        }

        public void AddXyPoint(double xValue, double yValue)
        {
            TrackPoint aPoint = new TrackPoint(xValue, yValue);
            AddToList(aPoint);
        }

        public void AddGpsPoint(double latitude, double longitude)
        {
            TrackPoint aPoint = new TrackPoint();
            aPoint.Latidude = latitude;
            aPoint.Longitude = longitude;
            // The distance step in AddToList reads X and Y, which this method does not set.
            AddToList(aPoint);
        }

        public void AddRange(TrackPointList aTrackPointList)
        {
            foreach (TrackPoint trackPoint in aTrackPointList)
            {
                // Points are cloned so the two lists share no point objects; the distances
                // continue from this list's last point.
                AddToList(trackPoint.Clone());
            }
        }

        /// <summary>
        ///     Retourne une nouvelle trace calculee par regression lineaire à partir de la trace locale
        ///     pointCount definit le nombre de point de la trace
        /// </summary>
        /// <param name="pointCount"></param>
        /// <returns></returns>
        public TrackPointList LinearRegression(int pointCount)
        {
            double sumX = 0;
            double sumY = 0;
            double sumXY = 0;
            double sumX2 = 0;
            double sumPoint = 0;
            double slope;
            double yInteptd;
            double xMin = 0, xMax = 0, yMin = 0, yMax = 0;
            // The X span is used both for the degenerate check and for spacing the output points.
            GetXYMinMax(ref xMin, ref xMax, ref yMin, ref yMax);
            // somme des valeurs : somme(Y) somme(X)
            for (int i = 0; i < _pointsData.Count; i++)
            {
                TrackPoint aPoint = _pointsData[i];
                sumX += aPoint.X;
                sumY += aPoint.Y;
                sumX2 += aPoint.X * aPoint.X;
                sumXY += aPoint.X * aPoint.Y;
                sumPoint++;
            }

            // Fewer than two points, or all X equal, give null; this also rules out the zero
            // denominator in the slope below.
            if (sumPoint < 2 || (xMax - xMin) < 0.0000000000000000001)
                return null;
            // Least squares: slope = (n·Σxy − Σx·Σy) / (n·Σx² − (Σx)²), intercept = (Σy −
            // slope·Σx) / n. For example, the points (0,1), (1,3), (2,5) give n=3, Σx=3, Σy=9,
            // Σxy=13 and Σx²=5, so the slope is (39−27)/(15−9) = 2 and the intercept (9−6)/3 = 1.
            slope = (sumPoint * sumXY - sumX * sumY) / (sumPoint * sumX2 - sumX * sumX);
            yInteptd = (sumY - slope * sumX) / sumPoint;
            TrackPointList result = new TrackPointList();
            // The step is span / pointCount, so the last point falls one step short of xMax; for
            // example, xMin 0, xMax 10 and 5 points give x = 0, 2, 4, 6, 8.
            double xIncremt = (xMax - xMin) / pointCount;
            double xVal = xMin;
            for (int i = 0; i < pointCount; i++)
            {
                result.AddXyPoint(new TrackPoint(xVal, xVal * slope + yInteptd));
                xVal += xIncremt;
            }

            return result;
        }

        #endregion XY points

        /// <summary>
        ///     On donne une distance en metre. On obtient le point associe sur la trace.
        /// </summary>
        /// <param name="realDistance"></param>
        /// <returns></returns>
        public TrackPoint PositionAtDistance(double realDistance)
        {
            try
            {
                TrackPoint atPosition = new TrackPoint();
                // Metres are scaled into the list's own units by the computed length over the real
                // length; for example, computed 200 and real 100 map 30 m to 60.
                double convertedDistance = (TrackLenghtComputed / RealTrackLenght) * realDistance;
                double realIndex = SearchIndexAtDistance(convertedDistance);

                // A negative index means the search failed, and the origin point is returned.
                if (realIndex < 0)
                {
                    return new TrackPoint(0, 0);
                }

                int index = (int)Math.Floor(realIndex);
                int maxIndex;
                // The fractional part is the share of the way from this point to the next one.
                double percent = realIndex - index;
                if (index < _pointsData.Count)
                {
                    // The last point interpolates towards the first one, closing the loop in the
                    // same way as the computed length.
                    if (index < _pointsData.Count - 1)
                        maxIndex = index + 1;
                    else
                        maxIndex = 0;
                }
                else
                {
                    // An index past the end falls back to the first segment.
                    index = 0;
                    maxIndex = 1;
                }

                atPosition.X = (_pointsData[maxIndex].X - _pointsData[index].X) * percent +
                               _pointsData[index].X;
                atPosition.Y = (_pointsData[maxIndex].Y - _pointsData[index].Y) * percent +
                               _pointsData[index].Y;
                return atPosition;
            }
            catch (Exception)
            {
                // Any exception yields the origin point instead of propagating to the caller.
                return new TrackPoint(0, 0);
            }
        }

        public TrackPoint ValutAtIndex(int index)
        {
            // There is no bounds check here; an invalid index throws from the list.
            return _pointsData[index];
        }

        public void Clear()
        {
            // Only the points are removed; RealTrackLenght keeps its value.
            _pointsData?.Clear();
        }

        /// <summary>
        ///     Retourne l'index associe a une distance reelle en metre
        /// </summary>
        /// <param name="realDistance"></param>
        /// <returns></returns>
        public int GetIndexAtRealDistance(double realDistance)
        {
            // Uses the same metre scaling as PositionAtDistance and returns the index of the last
            // point at or before the converted distance, or -1 when there are fewer than two
            // points.
            double convertedDistance = (TrackLenghtComputed / RealTrackLenght) * realDistance;
            return BinarySearch(convertedDistance);
        }

        IEnumerator<TrackPoint> IEnumerable<TrackPoint>.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     Donne l'enumerateur de la liste des points
        /// </summary>
        /// <returns></returns>
        IEnumerator<TrackPoint> GetEnumerator()
        {
            // Enumerates the underlying list directly, so adding points while enumerating throws.
            return _pointsData.GetEnumerator();
        }

        private void AddToList(TrackPoint aPoint)
        {
            _pointsData.Add(aPoint);
            // Only the new point's cumulative distance is computed, because earlier points are
            // never moved by an add.
            _isNeedRecalculate = true;
            ComputeOneDistance();
        }

        private void ComputeOneDistance()
        {
            if (_pointsData != null && _pointsData.Count > 0)
            {
                if (_pointsData.Count <= 1)
                {
                    // The first point starts the cumulative distance at zero.
                    _pointsData[0].Distance = 0;
                    return;
                }

                int index = _pointsData.Count - 1;
                // Euclidean length of the segment from the previous point, added to the previous
                // cumulative distance; for example, (0,0) to (3,4) adds 5.
                double distance = Math.Sqrt(Math.Pow(_pointsData[index].X - _pointsData[index - 1].X, 2) +
                                            Math.Pow(_pointsData[index].Y - _pointsData[index - 1].Y, 2));
                _pointsData[index].Distance = distance + _pointsData[index - 1].Distance;
            }
        }

        private void ComputeRealDistances()
        {
            double lenght = 0;
            // The flag is cleared first, so the getter does not run the computation again.
            _isNeedRecalculate = false;
            if (_pointsData != null && _pointsData.Count > 1)
            {
                for (int i = 0; i < _pointsData.Count - 1; i++)
                {
                    lenght += Math.Sqrt(Math.Pow(_pointsData[i + 1].X - _pointsData[i].X, 2) +
                                        Math.Pow(_pointsData[i + 1].Y - _pointsData[i].Y, 2));
                }

                // The closing segment from the last point back to the first is included, so a
                // track from (0,0) to (3,4) measures 10, not 5.
                lenght += Math.Sqrt(Math.Pow(_pointsData[_pointsData.Count - 1].X - _pointsData[0].X, 2) +
                                    Math.Pow(_pointsData[_pointsData.Count - 1].Y - _pointsData[0].Y, 2));
            }

            _computedLenght = lenght;
        }

        /// <summary>
        /// Returns the index of the last point whose cumulative distance does not exceed the given
        /// one, or -1 when there are fewer than two points; this relies on the distances rising
        /// along the list, which AddToList keeps.
        /// </summary>
        private int BinarySearch(double distance)
        {
            try
            {
                int lower = 0;
                int max = _pointsData.Count - 1;
                if (max <= 0)
                    return -1;
                // An exact hit on the first point returns 0 at once, and the search then starts
                // from index 1.
                if (distance == _pointsData[0].Distance)
                    return 0;
                lower = 1;
                int middle;
                while (max >= lower && max < _pointsData.Count)
                {
                    middle = (lower + max) / 2;
                    if (distance < _pointsData[middle].Distance)
                        max = middle - 1;
                    else
                        lower = middle + 1;
                    // An exact match ends the search early.
                    if (distance == _pointsData[middle].Distance)
                        return middle;
                }

                // After the loop, max is the last index at or below the distance; a distance
                // before the second point gives 0.
                if (max < _pointsData.Count)
                    return max;
                return _pointsData.Count - 1;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Turns a distance in list units into a fractional index: the integer part is the start of
        /// the segment and the fraction is the share along it.
        /// </summary>
        private double SearchIndexAtDistance(double distance)
        {
            double convertedDistance;
            try
            {
                // Between one and 1.9 loop lengths the distance wraps once around the loop; for
                // example, with a length of 100 a distance of 130 becomes 30.
                if (distance > TrackLenghtComputed && distance < 1.9 * TrackLenghtComputed)
                {
                    convertedDistance = distance - TrackLenghtComputed;
                }
                else if (distance < 0)
                {
                    // Negative distances are clamped to the start of the track.
                    convertedDistance = 0;
                }
                else
                {
                    // on sort du comput.
                    if (distance > 1.9 * TrackLenghtComputed)
                    {
                        // Distances beyond 1.9 loops give index 0.
                        return 0;
                    }
                    else if (double.IsNaN(distance))
                    {
                        return 0;
                    }
                    else
                    {
                        convertedDistance = distance;
                    }
                }

                int index = BinarySearch(convertedDistance);
                if (index < 0)
                    return -1;
                double percent = 0;
                if (index < _pointsData.Count - 1)
                {
                    // Fraction between this point and the next one; for example, with distances 20
                    // and 30 a target of 25 gives 0.5.
                    percent = (convertedDistance - _pointsData[index].Distance) /
                              (_pointsData[index + 1].Distance - _pointsData[index].Distance);
                }
                else
                {
                    // Past the last point, the fraction is measured along the closing segment,
                    // which ends at the total loop length.
                    percent = (convertedDistance - _pointsData[index].Distance) / (TrackLenghtComputed -
                        _pointsData[_pointsData.Count - 1].Distance);
                }

                return index + percent;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message);
                return -1;
            }
        }
    }
}
