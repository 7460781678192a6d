using NLog;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Controls.Track
{
  /// <summary>
  /// Class managing TrackPoint list.
  /// </summary>
  public class TrackPointList : IEnumerable<TrackPoint>
  {
    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackPointList"/> class.
    /// </summary>
    public TrackPointList()
    {
      this.myLogger = LogManager.CreateNullLogger();
      // Set so the first read of TrackLenghtComputed computes the length.
      this.myForceTrackLenghtComputing = true;
      this.myList = new List<TrackPoint>();
      this.myLogger = NLog.LogManager.GetCurrentClassLogger();
    }
    #endregion

    #region Public property

    /// <summary>
    /// Gets list count.
    /// </summary>
    public int Count
    {
      get
      {
        // Returns 0 rather than throwing if the list is absent.
        return this.myList != null ? this.myList.Count : 0;
      }
    }

    /// <summary>
    /// Gets the frame track lenght
    /// </summary>
    public double TrackLenghtComputed
    {
      get
      {
        if (this.myForceTrackLenghtComputing)
        {
          this.myComputeTrackLenght();
        }

        return this.myTrackLenght;
      }
    }

    /// <summary>
    /// Gets or sets the track lenght that used when compairing PositionAtRealDistance
    /// </summary>
    public double RealTrackLenght
    {
      get
      {
        return this.myRealTrackLenght;
      }

      set
      {
        this.myRealTrackLenght = value;
      }
    }
    #endregion

    #region Public method

    /// <summary>
    /// Calculates a maximum and minimum on x axis and y axis among each TrackPoint.
    /// </summary>
    /// <param name="xMin">Coordonnée minimum sur l'axe des X.</param>
    /// <param name="xMax">Coordonnée maximum sur l'axe des X.</param>
    /// <param name="yMin">Coordonnée minimum sur l'axe des Y.</param>
    /// <param name="yMax">Coordonnée maximum sur l'axe des Y.</param>
    public void GetXYMinMax(ref double xMin, ref double xMax, ref double yMin, ref double yMax)
    {
      // On an empty list the bounds stay at the infinities.
      xMin = double.PositiveInfinity;
      xMax = double.NegativeInfinity;
      yMin = double.PositiveInfinity;
      yMax = double.NegativeInfinity;

      foreach (TrackPoint point in this)
      {
        if (point.X < xMin)
        {
          xMin = point.X;
        }

        if (point.X > xMax)
        {
          xMax = point.X;
        }

        if (point.Y < yMin)
        {
          yMin = point.Y;
        }

        if (point.Y > yMax)
        {
          yMax = point.Y;
        }
      }
    }

    /// <summary>
    /// Clones a TrackPointList.
    /// </summary>
    /// <returns>clone of the drack point list.</returns>
    public TrackPointList Clone()
    {
      var lClone = new TrackPointList();

      foreach (TrackPoint point in this)
      {
        // Points go through AddXyPoint so their cumulative distances are rebuilt in the clone.
        lClone.AddXyPoint(point.Clone());
      }

      // The real length is not derived from points, so it must be copied explicitly.
      lClone.RealTrackLenght = this.RealTrackLenght;

      return lClone;
    }

    /// <summary>
    /// applies y-axis symetry.
    /// </summary>
    public void ReverseY()
    {
      // Mirroring keeps every segment length, so cumulative distances and the cached length stay
      // valid.
      foreach (TrackPoint point in this)
      {
        point.Y = -point.Y;
      }
    }

    /// <summary>
    /// applies x-axis symetry.
    /// </summary>
    public void ReverseX()
    {
      // Mirroring keeps every segment length, so cumulative distances and the cached length stay
      // valid.
      foreach (TrackPoint point in this)
      {
        point.X = -point.X;
      }
    }

    /// <summary>
    /// Adds data to list.
    /// </summary>
    /// <param name="aPoint">TrackPoint to add.</param>
    public void AddXyPoint(TrackPoint aPoint)
    {
      this.myAddXyPoint(aPoint);
    }

    /// <summary>
    /// Adds data to list.
    /// </summary>
    /// <param name="xValue">X coordonnée value.</param>
    /// <param name="yValue">Y coordonnée value.</param>
    public void AddXyPoint(double xValue, double yValue)
    {
      var lTrackPoint = new TrackPoint(xValue, yValue);

      this.myAddXyPoint(lTrackPoint);
    }

    /// <summary>
    /// Adds data to list.
    /// </summary>
    /// <param name="latitude">Latitude value.</param>
    /// <param name="longitude">Longitude value.</param>
    public void AddGpsPoint(double latitude, double longitude)
    {
      var lTrackPoint = new TrackPoint();

      lTrackPoint.Latidude = latitude;
      lTrackPoint.Longitude = longitude;
      this.myAddXyPoint(lTrackPoint);
    }

    /// <summary>
    /// Add a TrackPointList.
    /// </summary>
    /// <param name="aTrackPointList">trackPointList to add.</param>
    public void AddRange(TrackPointList aTrackPointList)
    {
      // Copies of the points are added, so the source list keeps its own cumulative distances.
      foreach (TrackPoint Point in aTrackPointList)
      {
        this.myAddXyPoint(Point.Clone());
      }
    }

    /// <summary>
    /// linear regression of track.
    /// </summary>
    /// <param name="pointCount">number of point to use to compute.</param>
    /// <returns>TrackPointList linear regression.</returns>
    public TrackPointList LinearRegression(int pointCount)
    {
      double lSumX = 0.0;
      double lSumY = 0.0;
      double lSumXX = 0.0;
      double lSumXY = 0.0;
      double lCount = 0.0;
      double lXMin = 0.0;
      double lXMax = 0.0;
      double lYmin = 0.0;
      double lYmax = 0.0;

      this.GetXYMinMax(ref lXMin, ref lXMax, ref lYmin, ref lYmax);

      foreach (TrackPoint point in this.myList)
      {
        lSumX += point.X;
        lSumY += point.Y;
        lSumXX += point.X * point.X;
        lSumXY += point.X * point.Y;
        lCount++;
      }

      // Fewer than two points, or all points sharing one X, would make the slope denominator zero,
      // so null is returned instead.
      if (lCount < 2 || Math.Abs(lXMax - lXMin) < 0.00000000000000000001)
      {
        return null;
      }

      // Least-squares slope, then intercept, for y = slope * x + constant.
      double lCoefBrut = ((lCount * lSumXY) - (lSumX * lSumY)) / ((lCount * lSumXX) - (lSumX * lSumX));
      double lConstante = (lSumY - (lCoefBrut * lSumX)) / lCount;
      var lPointSmooth = new TrackPointList();
      // The samples start at xMin and stop one step short of xMax. With xMin 0, xMax 10 and
      // pointCount 5, X is 0, 2, 4, 6, 8. A pointCount of 0 yields an empty list.
      double lXStep = (lXMax - lXMin) / pointCount;
      double lX = lXMin;

      for (int i = 0; i < pointCount; ++i)
      {
        lPointSmooth.AddXyPoint(new TrackPoint(lX, (lX * lCoefBrut) + lConstante));
        lX += lXStep;
      }

      return lPointSmooth;
    }

    /// <summary>
    /// Gets Point at track real distance given
    /// </summary>
    /// <param name="realDistance">distance value in the track range</param>
    /// <returns>a track point at the given distance</returns>
    public TrackPoint PositionAtDistance(double realDistance)
    {
      int lIndex0;
      int lIndex1;
      TrackPoint myPosition;
      double lAbsoluteIndex;

      try
      {
        myPosition = new TrackPoint();

        // Converts a distance in real units into the frame's own units. With a computed length of
        // 200, a real length of 400 and a real distance of 100, the local distance is 50.
        double myLocalDistance = (this.TrackLenghtComputed / this.RealTrackLenght) * realDistance;

        // Get absolut index
        lAbsoluteIndex = this.myGetAbsoluteIndex(myLocalDistance);

        // A negative index means fewer than two points or a failed lookup. The origin is returned
        // in that case.
        if (lAbsoluteIndex < 0)
        {
          return new TrackPoint(0, 0);
        }

        // The integer part selects the segment's start point. The fraction is the position along
        // that segment, from 0 to 1.
        lIndex0 = (int)Math.Floor(lAbsoluteIndex);

        var lRelativeIndex = lAbsoluteIndex - lIndex0;

        // define lIndex1
        if (lIndex0 < this.myList.Count)
        {
          if (lIndex0 < this.myList.Count - 1)
          {
            lIndex1 = lIndex0 + 1;
          }
          else
          {
            // From the last point, interpolation runs toward point 0 along the closing segment.
            lIndex1 = 0;
          }
        }
        else
        {
          // An index past the end falls back to the first segment.
          lIndex0 = 0;
          lIndex1 = 1;
        }

        myPosition.X = ((this.myList[lIndex1].X - this.myList[lIndex0].X) * lRelativeIndex) + this.myList[lIndex0].X;
        myPosition.Y = ((this.myList[lIndex1].Y - this.myList[lIndex0].Y) * lRelativeIndex) + this.myList[lIndex0].Y;

        return myPosition;
      }
      catch (Exception)
      {
        return new TrackPoint(0, 0);
      }
    }

    /// <summary>
    /// Gets track point at the index given
    /// </summary>
    /// <param name="index">index of the point in the track</param>
    /// <returns>Track point at the given index in track</returns>
    public TrackPoint ValutAtIndex(int index)
    {
      return this.myList[index];
    }

    /// <summary>
    /// Clears the track
    /// </summary>
    public void Clear()
    {
      if (this.myList != null)
      {
        this.myList.Clear();
      }
    }

    /// <summary>
    /// Gets the index of the track point closest to a track realdistace
    /// </summary>
    /// <param name="realDistance">the value of track distance</param>
    /// <returns>Index of track point ahread of the given distance</returns>
    public int GetIndexAtRealDistance(double realDistance)
    {
      // Uses the same real-to-local scaling as PositionAtDistance.
      double myLocalDistance = (this.TrackLenghtComputed / this.RealTrackLenght) * realDistance;
      return this.myGetPrecedentIndex(myLocalDistance);
    }
    #endregion

    #region Private method

    /// <summary>
    /// Return an enumerator for track point list
    /// </summary>
    /// <returns>Enumerator for track point list</returns>
    IEnumerator<TrackPoint> IEnumerable<TrackPoint>.GetEnumerator()
    {
      return this.myGetEnumerator();
    }

    /// <summary>
    /// Gets enumerator for the track point list
    /// </summary>
    /// <returns>Enumerator for the track point list</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.myGetEnumerator();
    }

    /// <summary>
    /// Gets enumerator for the track point list
    /// </summary>
    /// <returns>Enumerator for the track point list</returns>
    private IEnumerator<TrackPoint> myGetEnumerator()
    {
      return this.myList.GetEnumerator();
    }

    /// <summary>
    /// Add a point to track point list.
    /// </summary>
    /// <param name="aPoint">TrackPoint to add.</param>
    private void myAddXyPoint(TrackPoint aPoint)
    {
      this.myList.Add(aPoint);
      // Any addition invalidates the cached loop length, so the next read recomputes it.
      this.myForceTrackLenghtComputing = true;
      // Only the newly appended point gets its cumulative Distance. Earlier points keep theirs.
      this.myComputeDistance();
    }

    /// <summary>
    /// Computes distance of the last added point
    /// </summary>
    private void myComputeDistance()
    {
      if ((this.myList != null) && (this.myList.Count > 0))
      {
        if (this.myList.Count <= 1)
        {
          this.myList[0].Distance = 0;
          return;
        }

        int last = this.myList.Count - 1;
        double distance = Math.Sqrt(Math.Pow(this.myList[last].X - this.myList[last - 1].X, 2) + Math.Pow(this.myList[last].Y - this.myList[last - 1].Y, 2));
        this.myList[last].Distance = distance + this.myList[last - 1].Distance;
      }
    }

    /// <summary>
    /// Compute track lenght
    /// </summary>
    private void myComputeTrackLenght()
    {
      // The track is treated as a closed loop. The sum runs over consecutive points and then adds
      // the segment from the last point back to the first. A unit square (0,0),(1,0),(1,1),(0,1)
      // gives 3 + 1 = 4.
      double distance = 0.0;
      this.myForceTrackLenghtComputing = false;

      if ((this.myList != null) && (this.myList.Count > 1))
      {
        for (int i = 0; i < this.myList.Count - 1; i++)
        {
          distance += Math.Sqrt(Math.Pow(this.myList[i + 1].X - this.myList[i].X, 2) + Math.Pow(this.myList[i + 1].Y - this.myList[i].Y, 2));
        }

        // Because of this closing segment, the length exceeds the last point's cumulative Distance
        // (3 in the square example).
        distance += Math.Sqrt(Math.Pow(this.myList[this.myList.Count - 1].X - this.myList[0].X, 2) + Math.Pow(this.myList[this.myList.Count - 1].Y - this.myList[0].Y, 2));
      }

      this.myTrackLenght = distance;
    }

    /// <summary>
    /// Gets index of the track point befor the distance given in parameter
    /// </summary>
    /// <param name="towPoint">Distance in the track</param>
    /// <returns>Index of track point ahread of the given distance</returns>
    private int myGetPrecedentIndex(double towPoint)
    {
      try
      {
        int lBegin;
        int lEnd = this.myList.Count - 1;

        if (lEnd <= 0)
        {
          return -1;
        }

        // The first point always carries Distance 0, so a zero distance resolves here.
        if (towPoint == this.myList[0].Distance)
        {
          return 0;
        }

        lBegin = 1;

        while ((lEnd >= lBegin) && (lEnd < this.myList.Count))
        {
          int middle = (lEnd + lBegin) / 2;
          if (towPoint < this.myList[middle].Distance)
          {
            lEnd = middle - 1;
          }
          else
          {
            lBegin = middle + 1;
          }

          // An exact hit on a cumulative distance returns that point directly.
          if (towPoint == this.myList[middle].Distance)
          {
            return middle;
          }
        }

        // When the loop ends, lEnd is the last index whose Distance does not exceed the target.
        if (lEnd < this.myList.Count)
        {
          return lEnd;
        }

        return this.myList.Count - 1;
      }
       catch (Exception lException)
      {
        this.myLogger.Warn(lException.Message);
        return -1;
      }
    }

    /// <summary>
    /// Gets double index corresponding to the given ditance
    /// </summary>
    /// <param name="towPoint">neglected distance</param>
    /// <returns>double index corresponding to the given ditance</returns>
    private double myGetAbsoluteIndex(double towPoint)
    {
      try
      {
        double lDelta;

        // A distance between one and 1.9 loop lengths wraps around once. Anything beyond 1.9
        // lengths maps to index 0. A NaN fails every comparison above, so it reaches only the NaN
        // check.
        if ((towPoint > this.TrackLenghtComputed) && (1.9 * this.TrackLenghtComputed > towPoint))
        {
          towPoint = towPoint - this.TrackLenghtComputed;
        }
        else if (towPoint < 0)
        {
          towPoint = 0;
        }
        else if (towPoint > 1.9 * this.TrackLenghtComputed)
        {
          return 0;
        }
        else if (double.IsNaN(towPoint))
        {
          return 0;
        }

        int lIndex = this.myGetPrecedentIndex(towPoint);
        if (lIndex < 0)
        {
          return -1;
        }

        if (lIndex < this.myList.Count - 1)
        {
          lDelta = (towPoint - this.myList[lIndex].Distance) / (this.myList[lIndex + 1].Distance - this.myList[lIndex].Distance);
        }
        else
        {
          // The last point's segment is the closing one back to point 0. Its length is the full
          // loop length minus the last cumulative Distance, which matches the wrap to index 0 in
          // PositionAtDistance.
          lDelta = (towPoint - this.myList[lIndex].Distance) / (this.TrackLenghtComputed - this.myList[this.myList.Count - 1].Distance);
        }

        return lIndex + lDelta;
      }
      catch (Exception lException)
      {
        this.myLogger.Warn(lException.Message);
        return -1;
      }
    }
    #endregion

    #region Private Attributes
    private Logger myLogger;

    private List<TrackPoint> myList;

    private bool myForceTrackLenghtComputing = true;

    private double myTrackLenght;

    private double myRealTrackLenght;
    #endregion

  }
}
