using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Strategy;
using SolraFen.PlatformServices;

namespace SolraFen.Controls
{
    /// <summary>
    /// The panel a strategy shows beside its chart for trading by hand: two switches that allow its
    /// long and its short entries, a Close button that asks it to leave its positions
    /// (<see cref="CloseClicked"/>), its position and the last market data. The strategy's calls may
    /// come from another thread; they are shown on the panel's.
    /// </summary>
    public class ManualTraderControl : UserControl
    {
        private readonly CheckBox _chkLongAllowed;
        private readonly CheckBox _chkShortAllowed;
        private readonly Button _btnClose;
        private readonly Label _lblPosition;
        private readonly Label _lblMarketData;
        private bool _bDistinguishLongShortEnable = true;
        private bool _bPositionInfo = true;

        public ManualTraderControl(StrategyBase strategy)
        {
            SuspendLayout();
            Name = "ManualTraderControl";
            Width = 130;
            Padding = new Padding(4);

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            var lblTitle = new Label { Name = "lblTitle", AutoSize = true, Font = new Font(Font, FontStyle.Bold), Text = strategy != null ? strategy.GetType().Name : string.Empty };
            _chkLongAllowed = new CheckBox { Name = "chkLongAllowed", Text = "Long allowed", AutoSize = true, Checked = true };
            _chkShortAllowed = new CheckBox { Name = "chkShortAllowed", Text = "Short allowed", AutoSize = true, Checked = true };
            _btnClose = new Button { Name = "btnClose", Text = "Close", Width = 110 };
            _lblPosition = new Label { Name = "lblPosition", AutoSize = true, Text = "Flat" };
            _lblMarketData = new Label { Name = "lblMarketData", AutoSize = true, Text = "Last: -" };

            _chkLongAllowed.CheckedChanged += OnAllowedChanged;
            _chkShortAllowed.CheckedChanged += OnAllowedChanged;
            _btnClose.Click += OnCloseClick;

            layout.Controls.AddRange(new Control[] { lblTitle, _chkLongAllowed, _chkShortAllowed, _btnClose, _lblPosition, _lblMarketData });
            Controls.Add(layout);
            ShowAllowedColors();
            ResumeLayout(true);
        }

        /// <summary>Raised when the Close button is clicked.</summary>
        public event EventHandler CloseClicked;

        /// <summary>True (the default) while long entries are allowed.</summary>
        public bool LongAllowed
        {
            get { return _chkLongAllowed.Checked; }
            set { _chkLongAllowed.Checked = value; }
        }

        /// <summary>True (the default) while short entries are allowed.</summary>
        public bool ShortAllowed
        {
            get { return _chkShortAllowed.Checked; }
            set { _chkShortAllowed.Checked = value; }
        }

        /// <summary>
        /// True (the default): an allowed direction is shown in its colour, long green and short
        /// red; false: both switches look alike.
        /// </summary>
        public bool DistiguishLongShortEnable
        {
            get { return _bDistinguishLongShortEnable; }
            set
            {
                _bDistinguishLongShortEnable = value;
                ShowAllowedColors();
            }
        }

        /// <summary>True (the default) while the position is shown.</summary>
        public bool PositionInfo
        {
            get { return _bPositionInfo; }
            set
            {
                _bPositionInfo = value;
                _lblPosition.Visible = value;
            }
        }

        /// <summary>The position as shown, such as "Long 1 @ 100.25".</summary>
        public string PositionText
        {
            get { return _lblPosition.Text; }
        }

        /// <summary>The last market data as shown, such as "Last: 100.25".</summary>
        public string MarketDataText
        {
            get { return _lblMarketData.Text; }
        }

        /// <summary>Shows the strategy's position, its prices to the instrument's tick.</summary>
        public void UpdatePosition(StrategyBase strategy, IPosition position)
        {
            string strText = position == null || position.MarketPosition == MarketPosition.Flat
                ? "Flat"
                : string.Format(CultureInfo.InvariantCulture, "{0} {1} @ {2}", position.MarketPosition, position.Quantity, FormatPrice(strategy, position.AvgPrice));
            OnUiThread(() => _lblPosition.Text = strText);
        }

        /// <summary>Shows the price of the market data, such as "Bid: 100.25".</summary>
        public void UpdateMarketData(StrategyBase strategy, MarketDataEventArgs e)
        {
            if (e == null)
                return;
            string strText = e.MarketDataType + ": " + FormatPrice(strategy, e.Price);
            OnUiThread(() => _lblMarketData.Text = strText);
        }

        /// <summary>
        /// The price with as many decimals as the tick size of the strategy's instrument has, when
        /// the strategy offers it; else as it is.
        /// </summary>
        private static string FormatPrice(StrategyBase strategy, double dPrice)
        {
            IIndicatorServices services = strategy as IIndicatorServices;
            if (services == null || !services.SupportsService<IInstrumentInfo>() || strategy.Bars == null)
                return dPrice.ToString(CultureInfo.InvariantCulture);
            double dTick = services.GetService<IInstrumentInfo>().GetTickSize(0);
            int iDecimals = 0;
            while (iDecimals < 8 && Math.Abs(dTick * Math.Pow(10, iDecimals) - Math.Round(dTick * Math.Pow(10, iDecimals))) > 1e-9)
                iDecimals++;
            return dPrice.ToString("F" + iDecimals, CultureInfo.InvariantCulture);
        }

        private void OnUiThread(Action action)
        {
            if (InvokeRequired && IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        private void OnAllowedChanged(object sender, EventArgs e)
        {
            ShowAllowedColors();
        }

        private void ShowAllowedColors()
        {
            _chkLongAllowed.BackColor = _bDistinguishLongShortEnable && _chkLongAllowed.Checked ? Color.PaleGreen : SystemColors.Control;
            _chkShortAllowed.BackColor = _bDistinguishLongShortEnable && _chkShortAllowed.Checked ? Color.LightPink : SystemColors.Control;
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            EventHandler handler = CloseClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
