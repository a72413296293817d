/*
 * A ProgressBar that paints itself in OnPaint. It fills a rectangle whose width is proportional to
 * Value between Minimum and Maximum, using a solid colour, a vertical gradient or visual-style
 * chunks, with an optional percent label. Its own percentage field, reached through Percentage or
 * the hiding Value property, is the source of truth. OnPaint copies that value, clamped, into the
 * base ProgressBar.Value before drawing. Setters call Redraw, which invalidates through Invoke
 * when called off the UI thread.
 */
namespace JalreRo
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Timers;
    using System.ComponentModel;

	public class SmoothProgressBar : ProgressBar
	{
		private IContainer components;
		/// <summary>
		/// UserPaint hands all drawing to OnPaint. AllPaintingInWmPaint with double buffering skips
		/// a separate background erase, and ResizeRedraw repaints the control on every resize.
		/// </summary>
		public SmoothProgressBar()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		#region Properties

		public TextLocation TxtLocation
		{
			get
			{
				return txtLocation;
			}
			set
			{
				txtLocation = value;
			}
		}

		private TextLocation txtLocation = TextLocation.Center;
		private bool showText = true; 
		private Color gradientTop = Color.White;
		private Color gradientBottom = Color.Black;

		public Color FontColor
		{
			get
			{
				return fontColor;
			}
			set
			{
				fontColor = value;
				Redraw();
			}
		}
		/// <summary>
		/// Invoke is needed because callers such as the MarqueProgress timer run on another thread.
		/// Any exception from Invoke or Invalidate is written to the console and swallowed, so a
		/// setter never throws because of repainting.
		/// </summary>
		private void Redraw()
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(Invalidate));
				}
				else
				{
					Invalidate();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
		private Color fontColor = Color.Black;

		public Color GradientBottom
		{
			get
			{
				return gradientBottom;
			}
			set
			{
				gradientBottom = value;
				// Setting either gradient colour by hand switches GradColor to Custom, so
				// GradColor no longer names a preset.
				gradColor = GradientColor.Custom;
				Redraw();
			}
		}

		public Color GradientTop
		{
			get
			{
				return gradientTop;
			}
			set
			{
				gradientTop = value;
				gradColor = GradientColor.Custom;
				Redraw();
			}
		}

		public bool ShowText
		{
			get
			{
				return showText;
			}
			set
			{
				showText = value;
				Redraw();
			}
		}

		private GradientColor gradColor;
		private ProgressBarStyles style;
		/// <summary>
		/// Blocks and Simple set GradColor to Custom and GradientBottom to Color.Empty. Their paint
		/// paths use only gradientTop, but switching back to Gradient keeps the empty bottom colour
		/// until GradientBottom is set again.
		/// </summary>
		public ProgressBarStyles ProgressStyle
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
				if (value == ProgressBarStyles.Blocks || value == ProgressBarStyles.Simple)
				{
					gradColor = GradientColor.Custom;
					GradientBottom = Color.Empty;
				}
				Redraw();
			}
		}

		public GradientColor GradColor
		{
			get
			{
				return gradColor;
			}
			// SetGradientColors assigns through GradientTop and GradientBottom, and each of those
			// setters resets gradColor to Custom. The chosen value therefore has to be stored
			// after that call.
			set
			{
				SetGradientColors(value);
				gradColor = value;
				this.Invalidate();
			}
		}

		#endregion

		#region other function
		/// <summary>
		/// Each preset sets both colours through the public setters, which triggers Redraw twice.
		/// Custom, and any value not listed, changes no colour.
		/// </summary>
		private void SetGradientColors(GradientColor gradient)
		{
			switch (gradient)
			{
				case GradientColor.Blue:
					GradientTop = Color.AliceBlue;
					GradientBottom = Color.DarkBlue;
					break;
				case GradientColor.Green:
					GradientTop = Color.LightGreen;
					GradientBottom = Color.DarkGreen;
					break;
				case GradientColor.Red:
					GradientTop = Color.MistyRose;
					GradientBottom = Color.DarkRed;
					break;
				case GradientColor.Silver:
					GradientTop = Color.WhiteSmoke;
					GradientBottom = Color.Black;
					break;
				case GradientColor.Yellow:
					GradientBottom = Color.DarkOrange;
					GradientTop = Color.LightYellow;
					break;
			}
		}

		#endregion

		#region Enums
		public enum GradientColor
		{
			Custom,
			Red,
			Blue,
			Green,
			Yellow,
			Silver
		}

		public enum ProgressBarStyles
		{
			Simple,
			Gradient,
			Blocks
		}

		public enum TextLocation
		{
			Left,
			Center,
			Right
		}
		#endregion

		#region Overrided Microsoft basic property

		/// <summary>
		/// Kept apart from base.Value so any int can be stored, even outside Minimum to Maximum;
		/// only the painted copy is clamped.
		/// </summary>
		private int percentage = 0;

		public int Percentage
		{
			get
			{
				return percentage;
			}
			set
			{
				percentage = value;
					Redraw();
			}
		}

		/// <summary>
		/// new hides ProgressBar.Value rather than overriding it. Code that holds the control as a
		/// plain ProgressBar reads and writes the base value and bypasses Percentage.
		/// </summary>
		public new int Value
		{
			get
			{
				return Percentage;
			}
			set
			{
				Percentage = value;
			}
		}

		#endregion

		#region OnPaint overrided function
		protected override void OnPaint(PaintEventArgs e)
		{
			int borderWidth = 2; //Set the Border Width
			float blendShapePosition = 0.8f; //Set the Postion of the Vista Gradient Shape
			// Clamping keeps base.Value within the base control's range. For example, with Minimum
			// 0 and Maximum 100, a percentage of 130 paints as 100 and -5 paints as 0.
			if (base.Value != percentage)
				base.Value = Math.Min(Math.Max(percentage, base.Minimum), base.Maximum); // this is required to invoke paint on it
			base.OnPaint(e);
			Graphics gfx = e.Graphics;
			//You can set the SmootingMode to something else 
			//(AntiAlias,default,None) to see the effect on the actual bar.
			gfx.SmoothingMode = SmoothingMode.HighSpeed;

			//Calculate the Progress
			int barSize = base.Value - base.Minimum;
			// Computes the fill width in pixels. With Value 40, Minimum 0, Maximum 100 and the
			// designer width 225, barSize = 40 * (225 - 4) / 100 = 88 after integer division.
			// Multiplying before dividing keeps the precision, and a Maximum equal to Minimum
			// would divide by zero.
			barSize *= (base.Size.Width - 2 * borderWidth);
			barSize /= (base.Maximum - base.Minimum);

			//Calculate the Progressbar Size
			Rectangle rectProgress = new Rectangle(base.ClientRectangle.X + borderWidth,
				base.ClientRectangle.Y + borderWidth,
				barSize,
				base.ClientRectangle.Height - (2 * borderWidth));

			#region no KeyPress
			// With visual styles on, the themed empty track is drawn across the whole client area
			// first, so the coloured fill lands on top of it.
			if (Application.RenderWithVisualStyles)
			{
				ProgressBarRenderer.DrawHorizontalBar(gfx, ClientRectangle);
			}
			#endregion
			#region add color effects to the progressbar
			switch (this.ProgressStyle)
			{
				case ProgressBarStyles.Simple:
					using (SolidBrush br = new SolidBrush(gradientTop))
						gfx.FillRectangle(br, rectProgress);
					break;

				case ProgressBarStyles.Gradient:
					// The brush spans the full client rectangle at 90 degrees, so the colours run
					// top to bottom and do not stretch as the fill grows.
					// SetBlendTriangularShape(0.8) puts gradientBottom at full strength 80 percent
					// of the way down and fades back to gradientTop at both edges.
					using (LinearGradientBrush br = new LinearGradientBrush(ClientRectangle,
						gradientTop, gradientBottom, 90f))
					{
						br.SetBlendTriangularShape(blendShapePosition);
						gfx.FillRectangle(br, rectProgress);
					}
					break;

				// Blocks draw themed chunks only under visual styles. Otherwise they fall back to
				// the same solid gradientTop fill as Simple.
				case ProgressBarStyles.Blocks:
					if (Application.RenderWithVisualStyles)
					{
						ProgressBarRenderer.DrawHorizontalChunks(gfx, rectProgress);
					}
					else
					{
						using (SolidBrush br = new SolidBrush(gradientTop))
							gfx.FillRectangle(br, rectProgress);
					}
					break;
			}
			#endregion
			#region Text Effects
			if (showText)
			{
				using (SolidBrush br = new SolidBrush(fontColor))
				using (StringFormat st = new StringFormat())
				{
					switch (TxtLocation)
					{
						case TextLocation.Center:
							st.Alignment = StringAlignment.Center;
							break;
						case TextLocation.Left:
							st.Alignment = StringAlignment.Near;
							break;
						case TextLocation.Right:
							st.Alignment = StringAlignment.Far;
							break;
					}

					st.LineAlignment = StringAlignment.Center;
					// The label prints Value, which is the unclamped percentage, centred on the
					// whole control rather than on the filled part. For example, a stored 130
					// shows as 130% over a full bar.
					gfx.DrawString(string.Format("{0}%", Value), this.Font, br, this.ClientRectangle, st);
				}
			}
			#endregion
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
