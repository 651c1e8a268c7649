using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using com.garravan.Client.Gui;

namespace ActivationManagement
{
	class SplashScreenForm : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private LicensingGui updaterGui = null;

		/// <summary>
		/// Constructor for the SplashScreenForm.
		/// </summary>
		/// <param name="updaterGui">The licensing GUI that owns this splash screen.</param>
		internal SplashScreenForm(LicensingGui updaterGui)
		{
			this.updaterGui = updaterGui;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
		/// Runs the splash work, then waits for any additional remaining time, then closes the SplashScreenForm.
		/// </summary>
		internal void RunSplash()
		{
			// UtcNow keeps daylight-saving changes out of the elapsed time.
			DateTime startTime = DateTime.UtcNow;
			this.updaterGui.HandleSplashDoWork(this, new EventArgs());

			// Example: a minimum of 3000 ms and work taking 1200 ms give an 1800 ms sleep. Work
			// that takes longer than the minimum closes the splash at once.
			int elapsedPlusOfferMilliseconds = (int)(DateTime.UtcNow.Subtract(startTime).TotalMilliseconds);
			if (elapsedPlusOfferMilliseconds < this.updaterGui.SplashMinimumDuration)
			{
				// This blocks the thread that called RunSplash, not necessarily the form's UI
				// thread.
				Thread.Sleep(this.updaterGui.SplashMinimumDuration - elapsedPlusOfferMilliseconds);
			}
			this.CloseSplash();
		}

		private void CloseSplash()
		{
			// RunSplash may run on another thread, so closing is sent to the form's thread. Invoke
			// waits until that finishes.
			if (this.InvokeRequired)
			{
				CloseSplashHandler d = CloseSplash;
				this.Invoke(d);
			}
			else
			{
				// The work-complete handler runs on the UI thread before the form closes.
				this.updaterGui.HandleSplashWorkComplete(this, new EventArgs());
				this.Close();
			}
		}

		delegate void CloseSplashHandler();
		delegate void SplashLoadHandler(object sender, System.EventArgs e);

		private void SplashScreenForm_Load(object sender, System.EventArgs e)
		{
			// Loading is moved to the form's thread the same way closing is.
			if (this.InvokeRequired)
			{
				SplashLoadHandler d = SplashScreenForm_Load;
				this.Invoke(d, new object[] { sender, e });
			}
			else
			{
				this.TopMost = this.updaterGui.SplashTopMost;

				if (this.updaterGui.SplashImage != null)
				{
					// The form takes the image's size, replacing the size set by the designer.
					// This means the stretched drawing below normally keeps the image at its own
					// scale.
					this.Size = this.updaterGui.SplashImage.Size;
					this.BackgroundImage = this.updaterGui.SplashImage;
				}
				// The back colour is only seen when no image is drawn over it.
				this.BackColor = this.updaterGui.SplashBackgroundColor;
				this.Invalidate(true);
			}
		}

		// Override the OnPaint event handler
		protected override void OnPaint(PaintEventArgs e)
		{
			// Make sure that you check for null values
			if (this.updaterGui.SplashImage == null || e == null || e.Graphics == null) base.OnPaint(e);
		}

		// Override the OnPaintBackground event handler
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (this.updaterGui.SplashImage != null && e != null && e.Graphics != null)
			{
				e.Graphics.DrawImage(this.updaterGui.SplashImage, new Rectangle(0, 0, this.Width, this.Height));
			}
			else
			{
				base.OnPaintBackground(e);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager e = new ComponentResourceManager(typeof(SplashScreenForm));
			base.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = ImageLayout.None;
			base.ClientSize = new System.Drawing.Size(0x1f5, 0x1ab);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Icon = (Icon)e.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "SplashScreenForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Splash Screen";
			base.Load += new EventHandler(this.SplashScreenForm_Load);
			base.ResumeLayout(false);
		}
		#endregion
	}
}
