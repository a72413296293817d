/*
 * Shows a topmost waiting window with a caption and a SmoothProgressBar whose fill cycles from 0
 * to 90 percent while the window is open. A System.Timers.Timer with a 10 ms interval drives the
 * cycle from a thread-pool thread. The timer is started in the Load handler and stopped in the
 * FormClosing handler. CloseForm can be called from any thread because it moves the close onto the
 * UI thread, and closing sets the bar to 100 before the timer stops.
 */
namespace JalreRo
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Threading;
	using System.Resources;
    using System.Timers;


	public class MarqueProgress : System.Windows.Forms.Form
	{
		#region Member variables

		System.Timers.Timer timer = null;

		private System.Timers.Timer Timer
		{
			get
			{
				return timer;
			}
			set
			{
				timer = value;
			}
		}

		int count = 0;

		#endregion

		#region Properties

		public string FunctionName
		{
			get
			{
				return functionName.Text;
			}

			set
			{
				functionName.Text = value;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// SetBackGround runs after InitializeComponent, so the splash image size replaces the
		/// designer's 292 x 210. ControlBox false removes the title-bar buttons. ShowText false
		/// hides the percent label that the designer turned on.
		/// </summary>
		public MarqueProgress(string functionName, string title)
		{
			InitializeComponent();
			SetBackGround();
			Text = title;
			this.ControlBox = false;
			Font userDefined = new System.Drawing.Font ("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.functionName.Font = userDefined;
			this.functionName.Text = functionName;
			smoothProgressBar.Style = ProgressBarStyle.Continuous;
			smoothProgressBar.ShowText = false;
			// The timer is created here but does not run until the Load handler starts it.
			Timer = new System.Timers.Timer(10);
			Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
		}

		private void SetBackGround()
		{
			this.BackgroundImage = JalreRo.Properties.Resources.New_NI_Splash;
			this.BackgroundImageLayout = ImageLayout.Center;
			ClientSize = BackgroundImage.Size;
		}


		/// <summary>
		/// Runs on a thread-pool thread because the timer has no SynchronizingObject. Count goes 1
		/// to 9 and then wraps to 0, so Percentage steps 10, 20, ..., 90, 0 and repeats, reaching
		/// 100 only when the form closes. The lock stops overlapping ticks from racing on count.
		/// </summary>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock(this)
			{
				count++;
				if(count >=10)
				{
					count = 0;
				}
				smoothProgressBar.Percentage = count * 10;
			}
		}

		/// <summary>
		/// The parameterless constructor skips the title, font and background setup, and the bar
		/// keeps ShowText true. The timer is still wired up, so Load starts the cycle.
		/// </summary>
		public MarqueProgress()
		{
			InitializeComponent();
			Timer = new System.Timers.Timer(10);
			Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
		}
		#endregion

		#region Public Method

		/// <summary>
		/// While the timer runs, its next tick overwrites whatever value is set here with the
		/// current cycle step.
		/// </summary>
		public void SetPercentage(int val)
		{
			smoothProgressBar.Percentage = val;
		}

		#endregion

		#region overrided CreateParams property

		/// <summary>
		/// The window class style is replaced outright with 0x208 rather than combined with
		/// base.CreateParams, so the base class style bits are dropped.
		/// </summary>
		protected override CreateParams CreateParams
		{
		
			get
			{
				CreateParams parameter = base.CreateParams;
				parameter.ClassStyle = 0x208;
				return parameter;
			}
		}

		#endregion

		#region event Handlers

		/// <summary>
		/// A form that is constructed but never shown never ticks.
		/// </summary>
		private void MarqueProgress_Load(object sender, System.EventArgs e)
		{
			Timer.Start();
		}

		private void CloseThis()
		{
			this.Close();

		}

		/// <summary>
		/// From a worker thread, Invoke blocks the caller until CloseThis has run on the UI thread.
		/// </summary>
		public void CloseForm()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(CloseThis));
			}
			else
			{
				CloseThis();
			}
		}

		/// <summary>
		/// Runs on every close path, showing 100 percent and then stopping the timer.
		/// </summary>
		private void MarqueProgress_FormClosing(object sender, FormClosingEventArgs e)
		{
			SetPercentage(100);
			Timer.Stop();
		}
		#endregion
	
		#region Component Designer generated code
		private System.Windows.Forms.Label functionName;
		private System.Windows.Forms.Label pleaseWaitLbl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.functionName = new System.Windows.Forms.Label();
			this.pleaseWaitLbl = new System.Windows.Forms.Label();
			this.smoothProgressBar = new JalreRo.SmoothProgressBar();
			this.SuspendLayout();
			// 
			// functionName
			// 
			this.functionName.AutoSize = true;
			this.functionName.BackColor = System.Drawing.Color.Transparent;
			this.functionName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.functionName.ForeColor = System.Drawing.Color.RosyBrown;
			this.functionName.Location = new System.Drawing.Point(35, 9);
			this.functionName.Name = "functionName";
			this.functionName.Size = new System.Drawing.Size(132, 16);
			this.functionName.TabIndex = 1;
			this.functionName.Text = "Function in Process";

			//
			// pleaseWaitLbl
			//
			this.pleaseWaitLbl.AutoSize = true;
			this.pleaseWaitLbl.BackColor = System.Drawing.Color.Transparent;
			this.pleaseWaitLbl.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.pleaseWaitLbl.ForeColor = System.Drawing.Color.RosyBrown;
			this.pleaseWaitLbl.Location = new System.Drawing.Point(35, 35);
			this.pleaseWaitLbl.Name = "pleaseWaitLbl";
			this.pleaseWaitLbl.Size = new System.Drawing.Size(104, 16);
			this.pleaseWaitLbl.TabIndex = 4;
			this.pleaseWaitLbl.Text = "Please Wait.....";
			//
			// smoothProgresBar
			//
			this.smoothProgressBar.FontColor = System.Drawing.Color.Black;
			this.smoothProgressBar.GradColor = JalreRo.SmoothProgressBar.GradientColor.Custom;
			this.smoothProgressBar.GradientBottom = System.Drawing.Color.DarkBlue;
			this.smoothProgressBar.GradientTop = System.Drawing.Color.AliceBlue;
			this.smoothProgressBar.Location = new System.Drawing.Point(38, 54);
			this.smoothProgressBar.Name = "smoothProgressBar";
			this.smoothProgressBar.Percentage = 0;
			this.smoothProgressBar.ProgressStyle = JalreRo.SmoothProgressBar.ProgressBarStyles.Gradient;
			this.smoothProgressBar.ShowText = true;
			this.smoothProgressBar.Size = new System.Drawing.Size(225, 23);
			this.smoothProgressBar.TabIndex = 0;
			this.smoothProgressBar.TxtLocation = JalreRo.SmoothProgressBar.TextLocation.Center;

			//
			// MarqueProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = JalreRo.Properties.Resources.New_NI_Splash;
            this.ClientSize = new System.Drawing.Size(292, 210);
			this.Controls.Add(this.pleaseWaitLbl);
			this.Controls.Add(this.functionName);
			this.Controls.Add(this.smoothProgressBar);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MarqueProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Marque Progress";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.MarqueProgress_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MarqueProgress_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#endregion
		
		/// <summary>
		/// Created in InitializeComponent and updated from the timer thread. Its Percentage setter
		/// routes the repaint through Redraw.
		/// </summary>
		private SmoothProgressBar smoothProgressBar;

	}
}
