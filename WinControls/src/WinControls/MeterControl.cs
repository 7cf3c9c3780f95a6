using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace WinControls
{
	/* helper class */
	internal partial class LevelMeter : IDisposable
	{
		/// <summary>
		/// Lower bound on the fade factor, so lit LEDs never fade fully out while the level is
		/// non-zero.
		/// </summary>
		public static double dMinAlpha = 0.1;
		private bool m_bIsActive;

		private static Image g_pBmpOn;
		private static unsafe CppRuntime.HandleVector* g_meters;
		// The native HandleVector has no code behind it, so the meters the timer fades are kept here.
		private static System.Collections.Generic.List<LevelMeter> g_meterList;
		private static string g_pLockObject;
		private static System.Threading.Timer g_pTimer;
		
		private double m_dLevel;
		private double m_dFade;
		private ColorMatrix m_pMatrix;
		private ImageAttributes m_pImAtt;
		private IMeterOwner m_pOwner;

		public LevelMeter (IMeterOwner pOwner)
		{
			m_pOwner = pOwner;
			
			m_pMatrix = new ColorMatrix();
			m_pImAtt = new ImageAttributes();
		}

		private void ReleaseMeter()
		{
			// turn off any updates
			if (m_bIsActive)
			{
				RemoveMeter(this);
				m_bIsActive = false;
			}
			
			if (m_pImAtt != null)
				m_pImAtt.Dispose();
		}
		
		/* API --------- */
		public double GetLevel ()
		{
			return m_dLevel;
		}
		
		/// <summary>
		/// Levels are clamped to 0..1; each new level resets the fade to full brightness before the
		/// first fade step is applied.
		/// </summary>
		public void SetLevel (double dLevel)
		{
			if (dLevel > 1.0)
				dLevel = 1.0;
			else if (dLevel < 0)
				dLevel = 0;
				
			m_dLevel = dLevel;
			m_dFade = 1.0;
			
			FadeLEDs();
			
			IMeterOwner pOwner = m_pOwner;
			if (pOwner != null)
				pOwner.RefreshDisplay();
			
			// start timed updates if necessary
			if ((dLevel != 0) && (m_bIsActive == false))
			{
				AddMeter(this);
				m_bIsActive = true;
			}
		}
		
		public void Update (bool bForceRedraw)
		{
			if (FadeLEDs() || bForceRedraw)
			{
				IMeterOwner pOwner = m_pOwner;
				if (pOwner != null)
					pOwner.RefreshDisplay();
			}
		}

		public void Activate ()
		{
			if (m_bIsActive == false)
			{
				AddMeter(this);
				m_bIsActive = true;
			}
		}

		public void Deactivate ()
		{
			if (m_bIsActive == true)
			{
				RemoveMeter(this);
				m_bIsActive = false;
			}
		}

		/// <summary>
		/// Lights the owner's rectangle from the left up to the level, with the matching share of
		/// the LED image, its alpha scaled by the fade so the LEDs dim as the level falls back.
		/// </summary>
		public void Paint (PaintEventArgs pe)
		{
			IMeterOwner pOwner = m_pOwner;
			Image pBmp = OnBmp();
			double dLevel = m_dLevel;
			if ((pOwner == null) || (pBmp == null) || (dLevel <= 0))
				return;
			
			Rectangle r = pOwner.GetRect();
			int nLit = (int)Math.Round(r.Width * dLevel);
			if (nLit <= 0)
				return;
			
			m_pMatrix.Matrix33 = (float)m_dFade;
			m_pImAtt.SetColorMatrix(m_pMatrix);
			
			Rectangle rLit = new Rectangle(r.Left, r.Top, nLit, r.Height);
			pe.Graphics.DrawImage(pBmp, rLit, 0, 0, (float)(pBmp.Width * dLevel), pBmp.Height, GraphicsUnit.Pixel, m_pImAtt);
		}

		/* reference counted access to a shared, heavy weight object -------------------------- */
		private bool FadeLEDs()
		{
			if (m_dLevel == 0)
				return false;
				
			// Each tick drops the level by 0.015, so a full level reaches zero after about 67
			// ticks; brightness falls by 10% per tick down to dMinAlpha. Returns false once the
			// level is zero, meaning nothing needs redrawing.
			m_dLevel -= 0.015;
			if (m_dLevel < 0)
				m_dLevel = 0;
			
			// ranging of luminance
			m_dFade *= 0.9;
			if (m_dFade < dMinAlpha)
				m_dFade = dMinAlpha;
				
			return true;
		}
		
		private void Invalidate ()
		{
			// tell managed layer to refresh
			IMeterOwner pOwner = m_pOwner;
			if (pOwner != null)
				pOwner.RefreshDisplay();
		}
		
		private static Image OnBmp ()
		{
			if (g_pBmpOn == null)
			{
			    System.Resources.ResourceManager res = new System.Resources.ResourceManager(typeof(LevelMeter));
				g_pBmpOn = res.GetObject("LevelOn") as Image;
			}
			return g_pBmpOn;
		}
		
		private static object LockObject ()
		{
			if (g_pLockObject == null)
			{
				g_pLockObject = "Just used as a lock, contents irrelevant!";
			}
			return g_pLockObject;
		}
		private static void StartTimer ()
		{
			if (g_pTimer == null)
			{
				// One shared timer serves all meters and fires every 100 ms on a thread-pool
				// thread, not the UI thread.
				g_pTimer = new System.Threading.Timer(new TimerCallback(PerformTimedFade), null, 100, 100);
			}
		}
		private static void StopTimer ()
		{
			if (g_pTimer != null)
				g_pTimer.Dispose();
			g_pTimer = null;
		}
		
		/// <summary>
		/// The first meter added starts the shared timer; adding a meter twice keeps one entry.
		/// </summary>
		private static void AddMeter (LevelMeter pMeter)
		{
			lock (LockObject())
			{
				if (g_meterList == null)
					g_meterList = new System.Collections.Generic.List<LevelMeter>();
				if (!g_meterList.Contains(pMeter))
					g_meterList.Add(pMeter);
				StartTimer();
			}
		}
		
		/// <summary>
		/// The last meter removed stops the shared timer.
		/// </summary>
		private static void RemoveMeter (LevelMeter pMeter)
		{
			lock (LockObject())
			{
				if (g_meterList != null)
				{
					g_meterList.Remove(pMeter);
					if (g_meterList.Count == 0)
						StopTimer();
				}
			}
		}
		
		/// <summary>
		/// The shared timer's tick, on a thread-pool thread: every registered meter takes one fade
		/// step and asks its owner to repaint if anything changed. The meters are copied out under
		/// the lock, so a meter added or removed meanwhile waits for the next tick.
		/// </summary>
		private static void PerformTimedFade (object state)
		{
			LevelMeter[] meters;
			lock (LockObject())
			{
				if (g_meterList == null)
					return;
				meters = g_meterList.ToArray();
			}
			
			for (int i = 0; i < meters.Length; ++i)
				meters[i].Update(false);
		}
		
		protected virtual void Dispose(bool b)
		{
			if (b)
			{
				// turn off any updates
				if (m_bIsActive)
				{
					// A meter still registered for timed updates is removed so the shared timer
					// stops calling it.
					RemoveMeter(this);
					m_bIsActive = false;
				}

				if (m_pImAtt != null)
					m_pImAtt.Dispose();
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	
	/// <summary>
	/// Slider whose track is drawn by a level meter; the meter asks this control to repaint through
	/// IMeterOwner.
	/// </summary>
	public sealed class MeterControl : MixerSlider, IMeterOwner
	{
		private LevelMeter m_pMeter;
		public MeterControl ()
		{
			try
			{
				InitializeComponent();
				
				SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);

				m_pMeter = new LevelMeter(this);
			}
			catch (Exception)
			{
				base.Dispose(true);
				throw;
			}
		}

		protected sealed override void DrawTracker (Rectangle rTracker, PaintEventArgs pe)
		{
			m_pMeter.Paint(pe);
		}

		//---- provide some api
		public double MeterLevel
		{
			set
			{
				m_pMeter.SetLevel(value);
			}
			get
			{
				return m_pMeter.GetLevel();
			}
		}

		public Rectangle GetRect()
		{
			return ClientRectangle;
		}

		public void RefreshDisplay()
		{
			Invalidate();
		}

		private void InitializeComponent ()
		{
			this.Name = "MeterControl" ;
		}
	}
}
