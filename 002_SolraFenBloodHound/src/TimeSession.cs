namespace SolraFen.BloodHound
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing.Design;
	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using SolraFen.PlatformServices;
	
	/// <summary>
	/// Enables a system based on time
	/// </summary>
	[DisplayName("Time Session Solver")]
	[ConfidenceSolverType(EConfidenceSolvers.TimeSession)]
	[Description("Allows you to enable or disable your system based on session times.")]
	public class TimeSession : ConfidenceSolver
	{
		#region Editors
		
		///<summary>
		/// Session editor for time session
		///</summary>
		public class SessionEditor : UITypeEditor
		{
			///<summary>
			/// Edit the session
			///</summary>
			///<param name="context">Editor context</param>
			///<param name="provider">Service provider</param>
			///<param name="value">Object</param>
			///<returns>Value for the object</returns>
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				// Loads the session currently stored as text into the dialog, so the user starts
				// editing from the existing selection.
				using (SessionManager sess = new SessionManager())
				{
					sess.Session = Session.String2Session((string)value);
					if (provider != null)
					{
						// IWindowsFormsEditorService is a service UITypeEditors use to show 
						// dropdown editor UIs hosted in a DropDownControl
						IWindowsFormsEditorService svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

						// if successfully fetched, popup the session manager form
						if (svc != null && svc.ShowDialog(sess) == DialogResult.OK)
						{
							// The cached Session is cleared so that the next calculation rebuilds
							// it from the new name. Only the template name is stored in the
							// property.
							if (context.Instance is TimeSession)
							{
								// force a new instance of the session to be built next time it's needed
								TimeSession a = (TimeSession)context.Instance;
								a._TradeSessionCache = null;
							}
							return sess.Session.TemplateName;
						}
					}
				}
				// Returns the old value unchanged if the dialog is cancelled or no editor service
				// is available.
				return value;
			}
			///<summary>
			/// Edit style
			///</summary>
			///<param name="context">Editor context</param>
			///<returns>Editor style</returns>
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				return UITypeEditorEditStyle.Modal;
			}
		}
		
		///<summary>
		/// Session type Converter
		///</summary>
		public class SessionTypeConverter : TypeConverter
		{
			///<summary>
			/// Can convert to a object
			///</summary>
			///<param name="context">Type dec context</param>
			///<param name="destinationType">Type of the object</param>
			///<returns>Specific object of the destination type</returns>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				return destinationType == typeof(string) || base.CanConvertTo(destinationType);
			}
			
			///<summary>
			/// Convert to a object
			///</summary>
			///<param name="context">Type desc Context</param>
			///<param name="culture">Culture info</param>
			///<param name="value">Object</param>
			///<param name="destinationType">Type of the new object</param>
			///<returns>An object of the new type</returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					// An empty or null name is shown as a placeholder in the grid instead of a
					// blank cell.
					if(string.IsNullOrEmpty((string)value))
						return "<No Session Selected>";
					else
						return value;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion
		
		/// <summary>
		/// By default the solver outputs 1 in session and 0 out of session.
		/// </summary>
		private double _dValInSession = 1.0;
		private double _dValNotInSession;
		private Session _TradeSessionCache;
		private string _strTradeSession = Session.SystemDefault;
			
		
		#region Properties
		/// <summary>
		/// Copies through the public properties. The cached session is not copied, so the clone
		/// rebuilds its own cache from the name.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			TimeSession t = (TimeSession)s;
			t.TradeSession = TradeSession;
			t.ValueInSession = ValueInSession;
			t.ValueOutOfSession = ValueOutOfSession;
			
			return t;
		}
		
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			// The cache is rebuilt whenever the stored name differs from the cached template. This
			// also picks up names set directly through TradeSession, not only through the editor.
			if (_TradeSessionCache == null || _TradeSessionCache.TemplateName != _strTradeSession)
			{
				_TradeSessionCache = Session.String2Session(_strTradeSession);
			}
			
			// An unknown session name reports a recoverable error and scores 0, rather than using
			// the out-of-session value.
			if (_TradeSessionCache == null)
			{
				SetRecoverableException(parent, "The trade session named '{0}' does not exist.", _strTradeSession);
				return 0;
			}
			IBarData barData = parent.GetService<IBarData>();
			// The last argument tells InSession whether the bar is live (not historical). The bar
			// time and period come from the solver's BarsIndex series, not from iBarsIndex.
			if (_TradeSessionCache.InSession(barData.Times[BarsIndex][iBarsAgo], parent.GetService<IChartInfo>().BarsPeriods[BarsIndex], !parent.GetService<IIndicatorState>().Historical))
			{
				return _dValInSession;
			}
			return _dValNotInSession;
		}
		
		/// <summary>
		/// Needs no lookback bars, since only the current bar's time is checked.
		/// </summary>
		protected override int NumBarsForCalc { get { return 0;}}
		
		///<summary>The session to enable the strategy for</summary>
		[GridCategory("Options")]
		[Editor(typeof(SessionEditor), typeof(UITypeEditor)), TypeConverter(typeof(SessionTypeConverter))]
		[DisplayName("Session")]
				public string TradeSession
		{
			get { return _strTradeSession; } 
			set { _strTradeSession = value; }
		}
		
		///<summary>What value to use when in session</summary>
		[Description("Value when in session.")]
		[DisplayName("In Session")]
		[GridCategory("Output")]
		public double ValueInSession {get { return _dValInSession; } set { _dValInSession = value; }}
		
		///<summary>What value to use when not in session</summary>
		[Description("Value when in session.")]
		[DisplayName("Not In Session")]
		[GridCategory("Output")]
		public double ValueOutOfSession {get { return _dValNotInSession; } set { _dValNotInSession = value; }}
		#endregion
	}
	
}
