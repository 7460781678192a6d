using System.Drawing;

namespace Atom.Mvp.Form.Controls.Track
{
	/// <summary>
	/// A class that describes a part of track to be highlighted.
	/// </summary>
	public class TrackPart
	{
		/// <summary>
		/// Distances along the lap, converted to indices on the oriented track. An end before the
		/// start wraps across the start line.
		/// </summary>
		private double startDistance;
		private double endDistance;
		/// <summary>
		/// Transparent means no fixed colour. Such parts are shown only in debug mode, in
		/// alternating shades.
		/// </summary>
		private Color frontColor = Color.Transparent;

		/// <summary>
		/// Initialize an instance of TrackPart class.
		/// </summary>
		public TrackPart()
		{
		}

		/// <summary>
		/// Gets or sets the start distance.
		/// </summary>
		public double StartDistance
		{
			get { return startDistance; }
			set { startDistance = value; }
		}

		/// <summary>
		/// Gets or sets the end distance.
		/// </summary>
		public double EndDistance
		{
			get { return endDistance; }
			set { endDistance = value; }
		}

		/// <summary>
		/// Get or sets the front color.
		/// </summary>
		public Color FrontColor
		{
			get { return frontColor; }
			set { frontColor = value; }
		}
	}
}
