using Atom.Core.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls.Track
{
	/// <summary>
	/// A user control that describes a R709 track.
	/// </summary>
	public class TrackControl : Control
	{
		//Canvas transform members
		private double modelViewXFactor;
		private double modelViewXTranslation;
		private double modelViewYFactor;
		private double modelViewYTranslation;

		//The structure that stores the track 
		private TrackPointList trackOrdinates;

		//The track oriented for display
		private TrackPointList orientedTrack;
		private TrackPoint center;

		//Image of the cached track and its state
		private bool invalid = true;
		private Bitmap cachedTrack;

		private Color wholeTrackColor = Color.Transparent;
		private List<TrackPart> trackParts = new List<TrackPart>();

		private double safetyOrangeZoneEnd;
		private double safetyOrangeZoneStart;
		private double safetyRedZoneEnd;
		private double safetyRedZoneStart;

		//Neighbor group
		private List<int> groupCarLead;
		private List<int> groupCarQueue;
		private bool drawInfoDebug;
		private double outDistance;
		private bool enableSafetyZone;
		private Dictionary<int, TrackCar> carList;
		private List<double> profilVitesse;

		//List of POI
		private List<TrackPoi> poiList;
		private double userAngle;

		/// <summary>
		/// Initialize an instance of TrackControl 
		/// </summary>
		public TrackControl()
		{
			InitializeComponent();
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.UserPaint, true);

			trackOrdinates = new TrackPointList();
			poiList = new List<TrackPoi>();
			center = new TrackPoint();
			carList = new Dictionary<int, TrackCar>();
			profilVitesse = new List<double>();
			groupCarQueue = new List<int>();
			groupCarLead = new List<int>();
		}

		public event EventHandler DrawInfoDebugChanged;

		/// <summary>
		/// Gets or sets the angle of the user to allow the user to manually adjust 
		/// the track orientation.
		/// </summary>
		[Browsable(false)]
		public double UserAngle
		{
			get { return userAngle; }
			set
			{
				if (userAngle != value)
				{
					userAngle = value;
					invalid = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the position track.
		/// </summary>
		[Browsable(false)]
		public TrackPointList TrackOrdinates
		{
			get { return trackOrdinates; }
			set { trackOrdinates = value; }
		}

		/// <summary>
		/// Gets the list of POI to display on a track.
		/// </summary>
		[Browsable(false)]
		public List<TrackPoi> PoiList
		{
			get { return poiList; }
		}

		/// <summary>
		/// Gets or sets the liste of the cars.
		/// </summary>
		[Browsable(false)]
		public Dictionary<int, TrackCar> CarList
		{
			get { return carList; }
			set { carList = value; }
		}

		/// <summary>
		/// Gets or sets the profile of the speed on the track.
		/// </summary>
		[Browsable(false)]
		public List<double> ProfilVitesse
		{
			get { return profilVitesse; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether should draw info debug on the scene.
		/// </summary>
		[Browsable(false)]
		public bool DrawInfoDebug
		{
			get { return drawInfoDebug; }
			set
			{
				if (drawInfoDebug != value)
				{
					drawInfoDebug = value;
					// No Invalidate here: the debug overlay appears on the next paint. OnKeyDown
					// also forces a redraw.
					invalid = true;
					if (DrawInfoDebugChanged != null)
					{
						DrawInfoDebugChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Gets or set the real distance.
		/// </summary>
		[Browsable(false)]
		public double RealTrackLenght
		{
			get { return TrackOrdinates.RealTrackLenght; }
			set { TrackOrdinates.RealTrackLenght = value; }
		}

		/// <summary>
		/// Gets or sets the distance from start finish line to exit of pit lane.
		/// </summary>
		public double OutDistance
		{
			get { return outDistance; }
			set { outDistance = value; }
		}

		/// <summary>
		/// Gets the cars in lead.
		/// </summary>
		[Browsable(false)]
		public List<int> GroupCarLead
		{
			get { return groupCarLead; }
		}

		/// <summary>
		/// Gets the cars in neighborhood.
		/// </summary>
		[Browsable(false)]
		public List<int> GroupCarQueue
		{
			get { return groupCarQueue; }
		}

		/// <summary>
		/// Gets or sets the start of safety red zone.
		/// </summary>
		[Browsable(false)]
		public double SafetyRedZoneStart
		{
			get { return safetyRedZoneStart; }
			set { safetyRedZoneStart = value; }
		}

		/// <summary>
		/// Gets or sets the end of safety red zone.
		/// </summary>
		[Browsable(false)]
		public double SafetyRedZoneEnd
		{
			get { return safetyRedZoneEnd; }
			set { safetyRedZoneEnd = value; }
		}

		/// <summary>
		/// Gets or sets the start of safety orange zone.
		/// </summary>
		[Browsable(false)]
		public double SafetyOrangeZoneStart
		{
			get { return safetyOrangeZoneStart; }
			set { safetyOrangeZoneStart = value; }
		}

		/// <summary>
		/// Gets or sets the end of safety orange zone.
		/// </summary>
		[Browsable(false)]
		public double SafetyOrangeZoneEnd
		{
			get { return safetyOrangeZoneEnd; }
			set { safetyOrangeZoneEnd = value; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether it should enable the safety zone drawing.
		/// </summary>
		[Browsable(false)]
		public bool EnableSafetyZone
		{
			get { return enableSafetyZone; }
			set { enableSafetyZone = value; }
		}

		/// <summary>
		/// Gets the list of parts of track to be highlighted.
		/// </summary>
		[Browsable(false)]
		public List<TrackPart> TrackParts
		{
			get { return trackParts; }
		}

		/// <summary>
		/// Gets or sets the color of the ground at the back of the circuit.
		/// </summary>
		public Color WholeTrackColor
		{
			get
			{
				return wholeTrackColor;
			}
			set
			{
				if (wholeTrackColor != value)
				{
					wholeTrackColor = value;
					invalid = true;
				}
			}
		}

		/// <summary>
		/// Calc the width of the path.
		/// </summary>
		/// <returns>The width of the path.</returns>
		private int CalcPathWidth()
		{
			// The stroke width is 1.5% of the smaller side, clamped to the range 3 to 15 pixels.
			// Example: a 600 pixel side gives 9, and a 100 pixel side gives 1, raised to 3.
			int pathWidth = (int)(0.015f * Math.Min(this.Width, this.Height));
			pathWidth = Math.Max(3, pathWidth); //Minimum size
			pathWidth = Math.Min(15, pathWidth);
			return pathWidth;
		}

		/// <summary>
		/// Ask background redraw.
		/// </summary>
		public void AskBackgroungRedraw()
		{
			this.invalid = true;
			this.Invalidate();
		}

		/// <summary>
		/// Add a part of the track that have different color.
		/// </summary>
		/// <param name="start">The start of the track.</param>
		/// <param name="end">The end of the track.</param>
		public void AddTrackPart(double start, double end)
		{
			// Adding the same start and end twice is ignored, so repeated calls never stack parts.
			TrackPart part = trackParts.FirstOrDefault(p => p.StartDistance == start && p.EndDistance == end);
			if (part == null)
			{
				part = new TrackPart();
				part.StartDistance = start;
				part.EndDistance = end;
				trackParts.Add(part);
			}
		}

		/// <summary>Paints the background of the control.</summary>
		/// <param name="pe">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			// The parameterless overload refreshes the cached bitmap if needed. The overload that
			// takes g then blits it. This order is required because cachedTrack is null until the
			// first rebuild.
			this.DrawTrackBackground();

			// Layers are painted back to front: background, group highlight, safety zones, cars,
			// and the counter last so it is on top.
			this.DrawTrackBackground(g);
			this.DrawCarLeads(g);
			this.DrawTrackSafetyZone(g);
			this.DrawCars(g);
			this.DrawCarCounter(g);
		}

		/// <summary>
		/// Ask uptade the scene invalidating the control.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			this.invalid = true;
			// Car bitmaps are sized from the smaller side of the control, so each car is told the
			// new size when the control resizes.
			foreach (TrackCar car in this.CarList.Values)
			{
				car.TrackControlSize = Math.Min(this.Width, this.Height);
			}

			this.Invalidate();
		}

		/// <summary>Fires the KeyDown event.</summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs" /> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.Control == true) && (e.KeyCode == System.Windows.Forms.Keys.D))
			{
				if (DrawInfoDebug == false)
				{
					DrawInfoDebug = true;
				}
				else
				{
					DrawInfoDebug = false;
				}

				this.AskBackgroungRedraw();
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Subtract)
			{
				// The angle is kept within -360 to 360 degrees, stepping one degree per key press.
				if (UserAngle > -360)
				{
					UserAngle -= 1;
				}
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Add)
			{
				if (UserAngle < 360)
				{
					UserAngle += 1;
				}
			}
		}

		/// <summary>Raises the <see cref="E:System.Windows.Forms.Control.Click" /> event.</summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnClick(EventArgs e)
		{
			// Taking focus on click lets the Ctrl+D and plus/minus keys reach OnKeyDown.
			this.Focus();
		}

		/// <summary>
		/// Calculate the canvas transformation vectors to transform a logical point to the actual image point.
		/// </summary>
		/// <param name="orientedTracks">The track to calculate transformation vectors for.</param>
		private void CalcModelTransformationVectors(TrackPointList orientedTracks)
		{
			// The transformation vectors for x and y coordinates:
			//
			//   ax = x'Factor * x + x'Translation
			//   ay = y'Factor * y + y'Translation
			//
			// x,y are the logical coordintes and ax,ay are the canvas coordinates

			double minX = 0;
			double maxX = 0;
			double minY = 0;
			double maxY = 0;
			double trackWidth = 0;
			double trackHeight = 0;

			double logicalViewRatio = 0;
			double ControlClientWidth = this.Width;
			double ControlClientHeight = this.Height;
			double clientViewRatio = 0;

			orientedTracks.GetXYMinMax(ref minX, ref maxX, ref minY, ref maxY);
			trackWidth = maxX - minX;
			trackHeight = maxY - minY;

			// The control and track aspect ratios pick which axis limits the scale. A zero height,
			// or a track with no vertical or horizontal extent, gives an infinite or NaN ratio and
			// factors.
			clientViewRatio = ControlClientWidth / ControlClientHeight;
			logicalViewRatio = trackWidth / trackHeight;

			//Canvas is big enough to padding but not precisely of dimensions
			double clientWidth = ControlClientWidth - 80;
			double canvasHeight = ControlClientHeight - 80;

			// The control is wider than the track, so the height limits the scale. The track is
			// centred horizontally by adding half of the spare width.
			if (clientViewRatio > logicalViewRatio)
			{
				//fit the vertical
				double newScaledTrackWidth = canvasHeight * logicalViewRatio;
				this.modelViewXFactor = newScaledTrackWidth / trackWidth;
				// The minX term maps the leftmost point to x = 0 before the 40 pixel margin is
				// added. Example: minX 10, width 100, scaled width 200, client width 400 gives -20
				// + 40 + 100 = 120.
				this.modelViewXTranslation = ((-minX / trackWidth) * newScaledTrackWidth) + 40 + ((clientWidth - newScaledTrackWidth) / 2);

				this.modelViewYFactor = canvasHeight / trackHeight;
				this.modelViewYTranslation = ((-minY / trackHeight) * canvasHeight) + 40;
			}
			else
			{
				//fit the horizontal
				double newScaledTrackHeight = clientWidth / logicalViewRatio;
				this.modelViewXFactor = clientWidth / trackWidth;
				this.modelViewXTranslation = ((-minX / trackWidth) * clientWidth) + 40;

				this.modelViewYFactor = newScaledTrackHeight / trackHeight;
				this.modelViewYTranslation = ((-minY / trackHeight) * newScaledTrackHeight) + 40 + ((canvasHeight - newScaledTrackHeight) / 2);
			}
		}

		/// <summary>
		/// Perform a rotation on the trch on a specified center.
		/// </summary>
		/// <param name="tracksOrigin">Source track.</param>
		/// <param name="teta">Angle to perform rotation.</param>
		/// <returns>Rotated track.</returns>
		private TrackPointList RotateTrack(TrackPointList tracksOrigin, double teta)
		{
			TrackPointList tracks;

			double xMin = 0;
			double xMax = 0;
			double yMin = 0;
			double yMax = 0;

			tracks = new TrackPointList();

			tracksOrigin.GetXYMinMax(ref xMin, ref xMax, ref yMin, ref yMax);
			// The rotation centre is the middle of the bounding box. It is stored in a field
			// because DrawCar rotates raw car positions about the same centre.
			this.center.X = (xMax + xMin) / 2;
			this.center.Y = (yMax + yMin) / 2;

			//convert the angle to radians
			teta = (teta * Math.PI) / 180.0f;

			foreach (TrackPoint point in tracksOrigin)
			{
				tracks.AddXyPoint(this.RotatePoint(point, teta, center));
			}

			// A fresh list is built, so the real length has to be copied across or distance
			// lookups on the rotated track would lose their scale.
			tracks.RealTrackLenght = tracksOrigin.RealTrackLenght;

			return tracks;
		}

		/// <summary>
		/// Calculate the raotate point.
		/// </summary>
		/// <param name="point">The source point.</param>
		/// <param name="teta">The directino.</param>
		/// <param name="center">The rotate center.</param>
		/// <returns>The rotate point abour center.</returns>
		private TrackPoint RotatePoint(TrackPoint point, double teta, TrackPoint center)
		{
			TrackPoint rotatePoint = new TrackPoint();

			//Compute the transformation
			rotatePoint.X = (((point.X - center.X) * Math.Cos(teta)) - ((point.Y - center.Y) * Math.Sin(teta))) + center.X;
			rotatePoint.Y = (((point.X - center.X) * Math.Sin(teta)) + ((point.Y - center.Y) * Math.Cos(teta))) + center.Y;

			return rotatePoint;
		}

		/// <summary>
		/// Calculate the myers profil.
		/// </summary>
		/// <returns>The myers profil.</returns>
		private List<MyersProfil> CalculateMyersProfil()
		{
			List<MyersProfil> profilSpeed = null;
			// At least two samples are needed, because each entry is a difference between
			// neighbouring samples.
			if ((this.ProfilVitesse != null) && (this.ProfilVitesse.Count > 1))
			{
				profilSpeed = new List<TrackControl.MyersProfil>();

				for (int index = 1; index < this.ProfilVitesse.Count; index++)
				{
					MyersProfil myersProfil = new TrackControl.MyersProfil();
					// Xi is the sample value itself. DrawMyersProfil uses it as a lap distance.
					myersProfil.Xi = ProfilVitesse[index];
					myersProfil.Yi = ProfilVitesse[index] - ProfilVitesse[index - 1];
					profilSpeed.Add(myersProfil);
				}

				// Moyenner les Yi
				double minY1 = profilSpeed[0].Yi;
				double maxY1 = profilSpeed[0].Yi;

				// Each Yi is averaged with the already smoothed previous entry, which gives a
				// running filter. Entry 0 is left unsmoothed, but counts in the min and max.
				for (int index = 1; index < profilSpeed.Count; index++)
				{
					profilSpeed[index].Yi = ((profilSpeed[index].Yi * 0.5) + (profilSpeed[index - 1].Yi * 0.5));
					if (profilSpeed[index].Yi > maxY1)
					{
						maxY1 = profilSpeed[index].Yi;
					}

					if (profilSpeed[index].Yi < minY1)
					{
						minY1 = profilSpeed[index].Yi;
					}
				}

				//Centrase le profil (a flat profile, with no spread, stays at 0)
				double diff = (maxY1 > minY1) ? (maxY1 - minY1) : 1;
				for (int index = 0; index < profilSpeed.Count; index++)
				{
					profilSpeed[index].Yi = (profilSpeed[index].Yi - minY1) / diff;
				}
			}

			return profilSpeed;
		}

		/// <summary>
		/// Redraw the track background into a bitmap.
		/// </summary>
		private void DrawTrackBackground()
		{
			// The track image is rebuilt only when something marked it invalid, because scaling,
			// rotating and stroking the whole outline is costly. On most frames the bitmap is just
			// copied.
			if (this.invalid)
			{
				this.invalid = false;
				// The new bitmap replaces the old one each time, sized to the control at the
				// moment of the rebuild.
				this.cachedTrack?.Dispose();
				this.cachedTrack = new Bitmap(Width, Height);
				Graphics buffered = Graphics.FromImage(cachedTrack);
				buffered.InterpolationMode = InterpolationMode.Bicubic;
				buffered.SmoothingMode = SmoothingMode.AntiAlias;

				//
				// Clear the background.
				//
				buffered.FillRectangle(new SolidBrush(this.BackColor), ClientRectangle);

				if ((this.TrackOrdinates != null) && (TrackOrdinates.Count > 0))
				{
					// The source points are cloned so that the Y flip and the rotation never
					// change TrackOrdinates. Y is flipped to match screen coordinates, where Y
					// grows downward.
					this.orientedTrack = TrackOrdinates.Clone();
					this.orientedTrack.ReverseY();
					this.orientedTrack = this.RotateTrack(orientedTrack, this.UserAngle);

					// The fit is computed after rotation, so the bounding box, and the scale,
					// depend on UserAngle.
					CalcModelTransformationVectors(this.orientedTrack);

					//
					// Compute what to draw
					//

					GraphicsPath filledPath = new GraphicsPath();

					List<PointF> lignes = new List<PointF>();
					PointF oldPt = new PointF(float.MaxValue, float.MaxValue);
					for (int i = 0; i < orientedTrack.Count; i++)
					{
						PointF currentPointModelView = ModelViewTransform(orientedTrack.ValutAtIndex(i));
						// Consecutive points that land on the same pixel are dropped, which keeps
						// repeated vertices out of the path.
						if (currentPointModelView != oldPt)
						{
							lignes.Add(currentPointModelView);
							oldPt = currentPointModelView;
						}
					}

					filledPath.AddLines(lignes.ToArray());
					filledPath.CloseFigure();

					//
					// Draw the edge of the track
					//

					Pen penWall = new Pen(Color.FromArgb(255, 255, 255, 255), this.CalcPathWidth() + 2);
					Pen penTrack = new Pen(this.WholeTrackColor == Color.Transparent ? Color.FromArgb(255, 64, 64, 64) : this.WholeTrackColor, this.CalcPathWidth());

					//
					// Draw the content of the circuit
					//

					buffered.DrawPath(penWall, filledPath);
					buffered.DrawPath(penTrack, filledPath);
				}
				else
				{
					// With no track points the cache stays invalid, so the next paint tries again
					// once ordinates have been supplied.
					this.invalid = true;
				}

				// Parts, the speed profile and POIs are drawn into the cache, so they are
				// refreshed only when the background is invalidated.
				this.DrawTrackBackgroundParts(buffered);
				this.DrawMyersProfil(buffered);
				this.DrawPoiPoints(buffered);
				buffered.Dispose();
			}
		}

		/// <summary>
		/// Perform a paiting on the control.
		/// </summary>
		/// <param name="g">The grapical context.</param>
		private void DrawTrackBackground(Graphics g)
		{
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.SmoothingMode = SmoothingMode.None;
			g.DrawImageUnscaled(this.cachedTrack, 0, 0);
		}

		/// <summary>
		/// Draws the points of interest on the track.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		private void DrawPoiPoints(Graphics g)
		{
			if ((this.PoiList != null) && (this.PoiList.Count > 0) && (this.orientedTrack != null))
			{
				List<TrackPoi> pois = new List<TrackPoi>();
				pois.AddRange(this.PoiList);

				//Start line in debug mode
				if (this.DrawInfoDebug)
				{
					TrackPoi startPoi = new TrackPoi();
					startPoi.DistanceFromStart = 0;
					startPoi.FrontColor = Color.White;
					startPoi.Name = string.Empty;
					startPoi.Size = 7;
					pois.Insert(0, startPoi);
				}

				foreach (TrackPoi poi in pois)
				{
					// The direction is taken from the point 10 distance units further on and
					// scaled to length 40. Swapping its components gives a perpendicular tick 80
					// logical units across the track.
					TrackPoint position = this.orientedTrack.PositionAtDistance(poi.DistanceFromStart);
					TrackPoint direction = this.orientedTrack.PositionAtDistance(poi.DistanceFromStart + 10);
					direction.X = direction.X - position.X;
					direction.Y = direction.Y - position.Y;
					direction.Normalize();
					direction.X = direction.X * 40;
					direction.Y = direction.Y * 40;

					//Line perpendicular to the track
					TrackPoint lineStart = new TrackPoint();
					TrackPoint lineEnd = new TrackPoint();
					lineStart.X = position.X + direction.Y;
					lineStart.Y = position.Y - direction.X;
					lineEnd.X = position.X - direction.Y;
					lineEnd.Y = position.Y + direction.X;

					PointF startModelView = ModelViewTransform(lineStart);
					PointF endModelView = ModelViewTransform(lineEnd);

					SolidBrush brush = new SolidBrush(poi.FrontColor);
					if (!poi.HideLine)
					{
						g.DrawLine(new Pen(brush, poi.Size), startModelView, endModelView);
					}

					if ((poi.Name != null) && (poi.Name != string.Empty))
					{
						int textWidth = GdiHelper.MeasureDisplayStringWidthInt(g, poi.Name, this.Font);
						int x;
						int y;
						// The label is placed on whichever side of the tick's start lies lower on
						// screen, either below it or above it, so the text stays off the track
						// line.
						if (startModelView.Y > endModelView.Y)
						{
							x = (int)(startModelView.X - (textWidth / 2));
							y = (int)(startModelView.Y + 2f);
						}
						else
						{
							x = (int)(startModelView.X - (textWidth / 2));
							y = (int)(startModelView.Y - this.Font.Height - 2f);
						}

						if (poi.BackColor != Color.Transparent)
						{
							g.FillRectangle(new SolidBrush(poi.BackColor), x, y, textWidth, this.FontHeight);
						}

						g.DrawString(poi.Name, this.Font, brush, x, y);
					}
				}
			}
		}

		/// <summary>
		/// Draws the track with the parts highlighted.
		/// </summary>
		/// <param name="g">The grapical context.</param>
		private void DrawTrackBackgroundParts(Graphics g)
		{
			if (this.orientedTrack == null)
			{
				return;
			}

			Pen blackPen = new Pen(new SolidBrush(Color.FromArgb(200, 200, 200, 200)), CalcPathWidth());
			Pen whitePen = new Pen(new SolidBrush(Color.FromArgb(200, 255, 255, 255)), CalcPathWidth());

			//plot the whole track using the points of the list
			bool isBlackPen = true;
			// Parts are drawn in order of start distance so the grey and white alternation in
			// debug mode follows the lap.
			foreach (TrackPart part in from part in trackParts orderby part.StartDistance select part)
			{
				int indexBegin = this.orientedTrack.GetIndexAtRealDistance(part.StartDistance);
				int indexEnd = this.orientedTrack.GetIndexAtRealDistance(part.EndDistance);

				//Part have color
				if (part.FrontColor != Color.Transparent)
				{
					this.DrawTrackBackgroundParts(g, indexBegin, indexEnd, new Pen(new SolidBrush(part.FrontColor), CalcPathWidth()));
				}

				//has no color
				else if (this.drawInfoDebug)
				{
					//Regarde si le quadrillage est visibles
					this.DrawTrackBackgroundParts(g, indexBegin, indexEnd, isBlackPen ? blackPen : whitePen);
					isBlackPen = !isBlackPen;
				}
			}
		}

		/// <summary>
		/// Draws the track with the neighboard cars highlighted.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		private void DrawCarLeads(Graphics g)
		{
			if ((groupCarLead != null) && (groupCarQueue != null) && (orientedTrack != null))
			{
				//Draw background esternal car
				int indexBackGroundMinCarOut = 0;
				int indexBackGroundMaxCarOut = 0;
				this.DrawTrackBackgroundCarLeads(g, this.GroupCarQueue, ref indexBackGroundMinCarOut, ref indexBackGroundMaxCarOut);

				// Drawing the queue group returns its index range, and the end of that range
				// becomes the start of the lead highlight.
				int minCarOut = indexBackGroundMaxCarOut;

				//Draw background Internal car
				int indexBackGroundMinCarIn = 0;
				int indexBackGroundMaxCarIn = 0;
				this.DrawTrackBackgroundCarLeads(g, this.GroupCarLead, ref indexBackGroundMinCarIn, ref indexBackGroundMaxCarIn);
				int maxCarIn = indexBackGroundMinCarIn;

				//voiture a l'exterieur du tour
				if ((GroupCarLead.Count > 0) && (GroupCarQueue.Count > 0))
				{
					// The green section runs from the end of the queue group to the start of the
					// lead group.
					this.DrawTrackBackgroundPartHightLight(g, minCarOut, maxCarIn);
				}

				//s'il n'y a pas de voiture a l'entere
				else if ((GroupCarLead.Count == 0) && (GroupCarQueue.Count > 0))
				{
					int outDistanceCar = this.orientedTrack.GetIndexAtRealDistance(this.OutDistance);
					// With only a queue group, the highlight runs to the pit-exit index. The
					// quarter-lap test picks which of the two cases applies; if neither holds,
					// nothing is drawn.
					if ((minCarOut < outDistanceCar) && (minCarOut < orientedTrack.Count * 0.25f))
					{
						//index de la bonne longitude depassée ( OutDistanceCar )
						this.DrawTrackBackgroundPartHightLight(g, minCarOut, outDistanceCar);
					}
					else if ((minCarOut > outDistanceCar) && (minCarOut > orientedTrack.Count * 0.25f))
					{
						//index de la bonne longitude depassée ( OutDistanceCar )
						this.DrawTrackBackgroundPartHightLight(g, minCarOut, outDistanceCar);
					}
				}
			}
		}

		private void DrawTrackBackgroundParts(Graphics g, int indexBegin, int indexEnd, Pen pen)
		{
			if ((orientedTrack != null) && (pen != null))
			{
				int i = indexBegin;
				int cntIndex;

				// End before begin means the section crosses the start line. It is drawn from
				// begin to the last index, then from 0 to end. No closing segment is added,
				// because the loop is not closed.
				if (indexEnd < indexBegin)
				{
					cntIndex = orientedTrack.Count - 1;
				}
				else
				{
					cntIndex = indexEnd;
				}

				List<PointF> points = new List<PointF>();

				PointF oldPt = new PointF(float.MaxValue, float.MaxValue);
				GraphicsPath filledPath = new GraphicsPath();
				for (i = indexBegin; i < (cntIndex + 1); i++)
				{
					PointF currentPointModelView = this.ModelViewTransform(this.orientedTrack.ValutAtIndex(i));
					if (currentPointModelView != oldPt)
					{
						points.Add(currentPointModelView);
						oldPt = currentPointModelView;
					}
				}

				//recommencce en dernier pour remplir l'espace [ zero - fin ] the la liste ne retour pas en zéro
				if (indexEnd < indexBegin)
				{
					for (int a = 0; a < (indexEnd + 1); a++)
					{
						PointF currentPointModelView = this.ModelViewTransform(this.orientedTrack.ValutAtIndex(a));
						if (currentPointModelView != oldPt)
						{
							points.Add(currentPointModelView);
							oldPt = currentPointModelView;
						}
					}
				}

				filledPath.AddLines(points.ToArray());

				g.DrawPath(pen, filledPath);
			}
		}

		/// <summary>
		/// Perform a draw of voitures externe to circuit.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		/// <param name="group">The list of the car to drraw.</param>
		/// <param name="minIndex">Out the index minimal des voitures.</param>
		/// <param name="maxIndex">Out the index maximum des voitures.</param>
		private void DrawTrackBackgroundCarLeads(Graphics g, List<int> group, ref int minIndex, ref int maxIndex)
		{
			if ((group != null) && (group.Count > 0) && (orientedTrack != null))
			{
				//Calcul  the index maximum et minimum pour les voitures externe
				double minLapDist = 0;
				double maxLapDist = 0;
				this.CalculateMinMaxLapDistCar(group, ref minLapDist, ref maxLapDist);

				int minCarSpace = this.orientedTrack.GetIndexAtRealDistance(minLapDist);
				int maxCarSpace = this.orientedTrack.GetIndexAtRealDistance(maxLapDist);

				Pen penFillBackGroundTrackCarOut = new Pen(Color.FromArgb(127, 0, 0, 255), this.CalcPathWidth());
				this.DrawTrackBackgroundParts(g, minCarSpace, maxCarSpace, penFillBackGroundTrackCarOut);

				//sortie de func contenu dans la liste
				minIndex = minCarSpace;
				maxIndex = maxCarSpace;
			}
		}

		/// <summary>
		/// Draw the background for one part.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		/// <param name="minCarSpace">The minimal value car.</param>
		/// <param name="max">The maximum value car.</param>
		private void DrawTrackBackgroundPartHightLight(Graphics g, int minCarSpace, int max)
		{
			if (orientedTrack != null)
			{
				Pen penFillBackGroundTrack = new Pen(Color.FromArgb(127, 0, 255, 0), this.CalcPathWidth());
				if (minCarSpace <= max)
				{
					this.DrawTrackBackgroundParts(g, minCarSpace, max, penFillBackGroundTrack);
				}
				else if ((minCarSpace > max) && (max < orientedTrack.Count * 0.25f))
				{
					this.DrawTrackBackgroundParts(g, minCarSpace, max, penFillBackGroundTrack);
				}
				else if ((minCarSpace > max) && (max > orientedTrack.Count * 0.25f) && (minCarSpace > orientedTrack.Count * 0.25f))
				{
					this.DrawTrackBackgroundParts(g, max, minCarSpace, penFillBackGroundTrack);
				}
			}
		}

		/// <summary>
		/// Calculate the min lap distance and max lap distance for cars specified.
		/// </summary>
		/// <param name="group">The group car.</param>
		/// <param name="minLapDist">The minimum lapdistance.</param>
		/// <param name="maxLapDist">Out the maximum lap distance.</param>
		private void CalculateMinMaxLapDistCar(List<int> group, ref double minLapDist, ref double maxLapDist)
		{
			// The sentinels are replaced by the first known car. Cars missing from CarList are
			// skipped; if none are found the sentinels remain.
			minLapDist = double.MaxValue;
			maxLapDist = double.MinValue;
			if ((group != null) && (group.Count > 0))
			{
				foreach (int nb in group)
				{
					if (this.CarList.ContainsKey(nb))
					{
						if (CarList[nb].LapDistance > maxLapDist)
						{
							maxLapDist = CarList[nb].LapDistance;
						}

						if (CarList[nb].LapDistance < minLapDist)
						{
							minLapDist = CarList[nb].LapDistance;
						}
					}
				}
			}
			else
			{
				minLapDist = 0;
				maxLapDist = 0;
			}

			//if the leader is in next lap
			double p1 = maxLapDist - minLapDist;
			double p2 = this.RealTrackLenght - maxLapDist + minLapDist;

			if (p1 < p2)
			{
				// Ok
			}
			else
			{
				double bckTemp = maxLapDist;
				maxLapDist = minLapDist;
				minLapDist = bckTemp;
			}
		}

		private void DrawTrackSafetyZone(Graphics g)
		{
			if (this.EnableSafetyZone && (this.orientedTrack != null))
			{
				int indexSafetyRedZoneStart = this.orientedTrack.GetIndexAtRealDistance(SafetyRedZoneStart);
				int indexSafetyRedZoneEnd = this.orientedTrack.GetIndexAtRealDistance(SafetyRedZoneEnd);

				int indexSafetyOrangeZoneStart = this.orientedTrack.GetIndexAtRealDistance(SafetyOrangeZoneStart);
				int indexSafetyOrangeZoneEnd = this.orientedTrack.GetIndexAtRealDistance(SafetyOrangeZoneEnd);
				int distToOut = 0;
				// Safety zones use half the track width, so the track colour still shows on either
				// side.
				distToOut = this.CalcPathWidth() / 2;

				Pen penSafetyRedZone = new Pen(new SolidBrush(Color.FromArgb(200, 255, 0, 0)), distToOut);
				Pen penSafetyOrangeZone = new Pen(new SolidBrush(Color.FromArgb(200, 255, 102, 0)), distToOut);

				this.DrawTrackBackgroundParts(g, indexSafetyRedZoneStart, indexSafetyRedZoneEnd, penSafetyRedZone);
				this.DrawTrackBackgroundParts(g, indexSafetyOrangeZoneStart, indexSafetyOrangeZoneEnd, penSafetyOrangeZone);
			}
		}

		/// <summary>
		/// Plot and update cars position.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		private void DrawCars(Graphics g)
		{
			if (this.CarList != null)
			{
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				g.SmoothingMode = SmoothingMode.None;

				//Voiture hors premiere de classe et hors securité safety car et ne clignotant pas et non ennemie ni voitures a portée de joueur
				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == true) && (car.IsSafety == false) && (car.IsBlinking == false) &&
						(car.IsEnemy == false) && (car.IsNeighbor == false))
					{
						this.DrawCar(g, car);
					}
				}

				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == false) && (car.IsSafety == false) && (car.IsBlinking == false) &&
						(car.IsEnemy == false) && (car.IsNeighbor == false) && (car.IsFirstOfClass == false))
					{
						this.DrawCar(g, car);
					}
				}

				//Safety car
				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == false) && (car.IsSafety == true) && (car.IsBlinking == false) &&
						(car.IsEnemy == false) && (car.IsNeighbor == false) && (car.IsFirstOfClass == false))
					{
						this.DrawCar(g, car);
					}
				}

				//premiere de classe premiere tours
				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == false) && (car.IsSafety == false) && (car.IsBlinking == false) &&
						(car.IsEnemy == false) && (car.IsNeighbor == false) && (car.IsFirstOfClass == true))
					{
						this.DrawCar(g, car);
					}
				}

				//tous les voitures proche
				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == false) && (car.IsSafety == false) && (car.IsBlinking == false) &&
						(car.IsEnemy == false) && (car.IsNeighbor == true))
					{
						this.DrawCar(g, car);
					}
				}

				foreach (TrackCar car in this.CarList.Values)
				{
					if ((car.IsLarge == false) && (car.IsSafety == false) && (car.IsBlinking == false) &&
						(car.IsEnemy == true))
					{
						this.DrawCar(g, car);
					}
				}

				//dernier dessinnée pour la voiture selectioner.
				foreach (TrackCar car in this.CarList.Values)
				{
					if (car.IsBlinking == true)
					{
						this.DrawCar(g, car);
					}
				}
			}
		}

		/// <summary>
		/// Draw one car.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		/// <param name="car">The car to drraw.</param>
		private void DrawCar(Graphics g, TrackCar car)
		{
			if (car.Visible)
			{
				TrackPoint position;
				int size;

				if (this.orientedTrack != null)
				{
					//Position  de depart par rapport a la distance lap
					position = this.orientedTrack.PositionAtDistance(car.LapDistance);

					// The size is refreshed before CarBitmap is read, so the bitmap matches the
					// current control size.
					car.TrackControlSize = Math.Min(Width, Height);

					PointF ptAnglModelView = ModelViewTransform(position);

					Point carCenter = new Point((int)ptAnglModelView.X, (int)ptAnglModelView.Y);
					// The bitmap is offset by half its size so that it is centred on the lap
					// position.
					carCenter.X = carCenter.X - (car.CarBitmap.Width / 2);
					carCenter.Y = carCenter.Y - (car.CarBitmap.Height / 2);
					g.DrawImageUnscaled(car.CarBitmap, carCenter);
				}
				else
				{
					return;
				}

				if (car.Position != null)
				{
					// The raw position goes through the same Y flip and rotation as the track, on a
					// copy, so car.Position is left as it is.
					position = new TrackPoint(car.Position.X, car.Position.Y);
					position.Y = -position.Y;

					double teta = (this.UserAngle * Math.PI) / 180.0f;
					position = RotatePoint(position, teta, this.center);

					PointF posA = ModelViewTransform(position);

					Point p = new Point((int)posA.X, (int)posA.Y);

					size = Math.Min(this.Width, this.Height);
					int pointSize = (int)(0.01 * size);
					Rectangle bounds = new Rectangle(p.X - (pointSize / 2), p.Y - (pointSize / 2), pointSize, pointSize);

					g.FillRectangle(new SolidBrush(Color.Yellow), bounds);
				}
			}
		}

		/// <summary>
		/// Draw the number of visible cars.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		private void DrawCarCounter(Graphics g)
		{
			if (this.CarList != null)
			{
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				g.SmoothingMode = SmoothingMode.None;

				Brush bush = new SolidBrush(this.ForeColor);

				StringFormat myStringFormat = new StringFormat(StringFormatFlags.NoClip);
				myStringFormat.Alignment = StringAlignment.Center;
				myStringFormat.LineAlignment = StringAlignment.Center;

				// The counter box is a square a quarter of the smaller side, with the font size a
				// sixth of that and never below 4 pixels.
				int width = Math.Min(this.Width, this.Height) / 4;
				float fontSize = Math.Max(4f, width / 6f);

				int nb = 0;
				foreach (KeyValuePair<int, TrackCar> pair in this.CarList)
				{
					if (pair.Value.Visible == true)
					{
						nb++;
					}
				}

				Rectangle rect = new Rectangle(0, 0, width, width);

				Font font = new Font("Verdana", fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
				g.DrawString(nb + "/150 cars", font, bush, rect, myStringFormat);
			}
		}

		/// <summary>
		/// Draws the graphes representing the myers profil.
		/// </summary>
		/// <param name="g">The drawing context.</param>
		private void DrawMyersProfil(Graphics g)
		{
			if ((this.ProfilVitesse != null) && (this.ProfilVitesse.Count > 1) && (this.DrawInfoDebug) && (this.orientedTrack != null))
			{
				List<MyersProfil> profilSpeed = this.CalculateMyersProfil();
				if (profilSpeed != null)
				{
					g.PixelOffsetMode = PixelOffsetMode.HighQuality;
					g.SmoothingMode = SmoothingMode.AntiAlias;

					TrackPoint currentPoint = orientedTrack.PositionAtDistance(profilSpeed[0].Xi);
					PointF currentPointOrigin = ModelViewTransform(currentPoint);
					Color oldC = Color.FromArgb(255, 0, (int)(profilSpeed[0].Yi * 255), 0);

					for (int index = 1; index < profilSpeed.Count; index++)
					{
						TrackPoint point = orientedTrack.PositionAtDistance(profilSpeed[index].Xi);
						PointF newPointOrigin = ModelViewTransform(point);

						// Samples that map to the same pixel are skipped, because a gradient brush
						// between identical points fails.
						if (currentPointOrigin != newPointOrigin)
						{
							Color c = Color.FromArgb(255, 0, (int)(profilSpeed[index].Yi * 255), 0);

							LinearGradientBrush b = new LinearGradientBrush(currentPointOrigin, newPointOrigin, oldC, c);
							Pen pen = new Pen(b, 3f);
							g.DrawLine(pen, currentPointOrigin, newPointOrigin);
							oldC = c;
							currentPoint = point;
							currentPointOrigin = newPointOrigin;
							pen.Dispose();
							b.Dispose();
						}
					}

					// A closing segment joins the last drawn point back to the first sample, so
					// the profile forms a loop.
					TrackPoint currentPoint2 = orientedTrack.PositionAtDistance(profilSpeed[0].Xi);
					PointF currentPointOrigin2 = ModelViewTransform(currentPoint2);
					Color oldC2 = Color.FromArgb(255, 0, (int)(profilSpeed[0].Yi * 255), 0);
					Pen closingPen = new Pen(new LinearGradientBrush(currentPointOrigin, currentPointOrigin2, oldC, oldC2), 3f);
					g.DrawLine(closingPen, currentPointOrigin, currentPointOrigin2);
					closingPen.Dispose();
				}
			}
		}

		/// <summary>
		/// Perform a model view transformation on a point.
		/// </summary>
		/// <param name="oldPoint">The pouint to transform.</param>
		/// <returns>The poijt transformed.</returns>
		private PointF ModelViewTransform(TrackPoint oldPoint)
		{
			PointF newPoint = new PointF();
			// Logical units become pixels as factor times coordinate plus translation; both pairs
			// are set by CalcModelTransformationVectors, so this must not be called before the
			// first background rebuild.
			newPoint.X = (float)((oldPoint.X * modelViewXFactor) + modelViewXTranslation);
			newPoint.Y = (float)((oldPoint.Y * modelViewYFactor) + modelViewYTranslation);
			return newPoint;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.SuspendLayout();

			//
			// TrackControl
			//
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A point of the myers profil.
		/// </summary>
		private sealed class MyersProfil
		{
			private double xi;
			private double yi;

			/// <summary>
			/// Gets or sets the abscissa.
			/// </summary>
			public double Xi
			{
				get { return xi; }
				set { xi = value; }
			}

			/// <summary>
			/// Gets or sets the ordinate.
			/// </summary>
			public double Yi
			{
				get { return yi; }
				set { yi = value; }
			}
		}
	}
}
