/*
 * Shows a modal, topmost waiting window with the same caption and Please Wait labels as
 * MarqueProgress, but no progress bar. Display and CloseDlg check InvokeRequired and run their
 * work on the form's UI thread. IsDisplay becomes true just before the modal loop starts and false
 * just before the form closes. Because Display ends in ShowDialog, its caller stays blocked until
 * the dialog is closed from another thread or from code running inside the dialog.
 */
namespace JalreRo
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;


	public class NonMarqueProgress : System.Windows.Forms.Form
	{
		#region Member variables

		/// <summary>
		/// Written by HandleDisplayDlg, HandleCloseDlg and the public setter, so it records those
		/// calls rather than whether the window is actually visible.
		/// </summary>
		private bool isDisplay = false;

		public bool IsDisplay
		{
			get
			{
				return isDisplay;
			}

			set
			{
				isDisplay = value;
			}
		}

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
		/// SetBackground runs after InitializeComponent, so its ClientSize replaces the designer's
		/// 292 x 210. ControlBox false removes the title-bar buttons.
		/// </summary>
		public NonMarqueProgress(string functionName, string title)
		{
			InitializeComponent();
			SetBackground();
			Text = title;
			this.ControlBox = false;
			Font userDefined = new System.Drawing.Font ("Tahoma", 9.75f,FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.functionName.Font = userDefined;
			this.functionName.Text = functionName;
			TopMost = true;
		}

		/// <summary>
		/// The image is centred only when the InstrumentType setting is non-zero. ClientSize
		/// follows BackgroundImage in either case, and when the setting is 0 that is still the
		/// designer's splash image under the default layout.
		/// </summary>
		private void SetBackground()
		{
			if(JalreRo.Properties.Settings.Default.InstrumentType !=  0)
			{
				this.BackgroundImage = JalreRo.Properties.Resources.New_NI_Splash;
				this.BackgroundImageLayout = ImageLayout.Center;
			}
			ClientSize = BackgroundImage.Size;
		}

		/// <summary>
		/// The designer constructor keeps the title, font and size exactly as InitializeComponent
		/// sets them.
		/// </summary>
		public NonMarqueProgress()
		{
			InitializeComponent();
		}
		#endregion

		#region overrided CreateParams property

		/// <summary>
		/// Same style override as MarqueProgress: the base class style is replaced with 0x208
		/// rather than combined with it.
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

		#region Public Method

		/// <summary>
		/// Must run on the UI thread. ShowDialog blocks here, so isDisplay stays true for the whole
		/// modal period and this method returns only after the dialog closes.
		/// </summary>
		internal void HandleDisplayDlg()
		{
			isDisplay = true;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			TopMost = true;
			ShowDialog();
		}

		/// <summary>
		/// From a worker thread, Invoke waits for HandleDisplayDlg, so that worker is blocked until
		/// the dialog is closed.
		/// </summary>
		public void Display()
		{

			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(HandleDisplayDlg));

			}
			else
			{
				HandleDisplayDlg();
			}
		}


		///<summary>
		/// For closig of from other thread
		///</summary>
		internal void HandleCloseDlg()
		{
			isDisplay = false;
			Close();
		}
		/// <summary>
		/// Closing ends the ShowDialog call in HandleDisplayDlg, which releases any caller still
		/// waiting in Display.
		/// </summary>
		public void CloseDlg()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(HandleCloseDlg));
			}
			else
			{
				HandleCloseDlg();
			}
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
			//pleaseWaitLbl;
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
			// NonMarqueProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = JalreRo.Properties.Resources.New_NI_Splash;
			this.ClientSize = new System.Drawing.Size(292, 210);
			this.Controls.Add(this.pleaseWaitLbl);
			this.Controls.Add(this.functionName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NonMarqueProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Marque Progress";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();



		}




		#endregion
		#endregion
 

	}
}
