using System.Drawing;

namespace Atom.Mvp.Form.Controls.Track
{
	/// <summary>
	/// A class that describes a POI to display on a track.
	/// </summary>
	public class TrackPoi
	{
		/// <summary>
		/// An empty name draws the tick with no label.
		/// </summary>
		private string name = string.Empty;
		private double distanceFromStart;
		private Color frontColor = Color.White;
		/// <summary>
		/// Transparent skips the label background fill.
		/// </summary>
		private Color backColor = Color.Transparent;
		/// <summary>
		/// The pen width of the tick line, in pixels. Debug mode adds a start-line POI of size 7.
		/// </summary>
		private int size = 3;
		private bool hideLine = false;


		/// <summary>
		/// Initialize an instance of TrackPoi class.
		/// </summary>
		public TrackPoi()
		{
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the distance from start.
		/// </summary>
		public double DistanceFromStart
		{
			get { return distanceFromStart; }
			set { distanceFromStart = value; }
		}

		/// <summary>
		/// Gets or sets the front color.
		/// </summary>
		public Color FrontColor
		{
			get { return frontColor; }
			set { frontColor = value; }
		}

		/// <summary>
		/// Gets or sets the back color.
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		/// <summary>
		/// Gets or sets the point size.
		/// </summary>
		public int Size
		{
			get { return size; }
			set { size = value; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether should hide the line drawed.
		/// </summary>
		public bool HideLine
		{
			get { return hideLine; }
			set { hideLine = value; }
		}
	}
}
