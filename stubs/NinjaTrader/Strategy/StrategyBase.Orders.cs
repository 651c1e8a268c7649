// Stand-in for the trading platform's managed order calls of a strategy and its simulated fills (not
// the platform itself). The strategy holds one position, entered at market under a signal name and
// left at market or by the stop loss (or trailing stop) and profit target set for that signal; its
// ATM strategies (StrategyBase.Atm.cs) hold their own. Every order is filled from the primary bars:
// - an order submitted on a bar works from the next bar: a market order fills at its open;
// - a stop fills when the bar's range reaches it, at the stop or at the open when the bar opens
//   beyond it; a limit likewise at the limit or the better open;
// - when a bar reaches both the stop and the target of a position, the stop fills (the bars do
//   not tell which came first); the stop and target of an entry are placed at its fill and may
//   fill on the same bar;
// - a trailing stop follows the bar's best price after each bar;
// - entries are of 1 (the platform's default quantity), one per direction: an entry while in
//   the other direction first closes the position ("Close position").
// Each fill of the strategy's own orders raises OnOrderUpdate, OnExecution and OnPositionUpdate;
// submitting, changing and cancelling one raises OnOrderUpdate. Executions lists every fill.
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Strategy
{
    public partial class StrategyBase
    {
        private const int DefaultQuantity = 1;

        private readonly List<Order> workingOrders = new List<Order>();
        private readonly List<IExecution> executions = new List<IExecution>();
        private readonly Position position = new Position();
        private string positionEntrySignal = string.Empty;
        private readonly Dictionary<string, KeyValuePair<CalculationMode, double>> stopLosses = new Dictionary<string, KeyValuePair<CalculationMode, double>>();
        private readonly Dictionary<string, KeyValuePair<CalculationMode, double>> trailStops = new Dictionary<string, KeyValuePair<CalculationMode, double>>();
        private readonly Dictionary<string, KeyValuePair<CalculationMode, double>> profitTargets = new Dictionary<string, KeyValuePair<CalculationMode, double>>();

        /// <summary>The strategy's position (its ATM strategies' positions are their own).</summary>
        public IPosition Position => position;

        /// <summary>Every fill of the strategy's orders and of its ATM strategies' orders, in order.</summary>
        public IList<IExecution> Executions => executions.AsReadOnly();

        public IOrder EnterLong(string signalName) => Enter(true, signalName);

        public IOrder EnterShort(string signalName) => Enter(false, signalName);

        /// <summary>Closes a long position entered under the signal at market; null when there is none.</summary>
        public IOrder ExitLong(string fromEntrySignal) => Exit(true, fromEntrySignal);

        public IOrder ExitShort(string fromEntrySignal) => Exit(false, fromEntrySignal);

        /// <summary>
        /// The stop loss of the entries under the signal, placed when one fills; a working one is
        /// moved at once.
        /// </summary>
        public void SetStopLoss(string fromEntrySignal, CalculationMode mode, double value, bool simulated)
        {
            Protect(stopLosses, OrderRole.StopLoss, fromEntrySignal, mode, value);
        }

        /// <summary>
        /// The profit target of the entries under the signal, placed when one fills; a working one
        /// is moved at once.
        /// </summary>
        public void SetProfitTarget(string fromEntrySignal, CalculationMode mode, double value)
        {
            Protect(profitTargets, OrderRole.ProfitTarget, fromEntrySignal, mode, value);
        }

        /// <summary>
        /// A stop that trails the entries under the signal by the value; not used for a signal
        /// that has a stop loss.
        /// </summary>
        public void SetTrailStop(string fromEntrySignal, CalculationMode mode, double value, bool simulated)
        {
            trailStops[fromEntrySignal ?? string.Empty] = new KeyValuePair<CalculationMode, double>(mode, value);
        }

        public void CancelOrder(IOrder order)
        {
            Order working = order as Order;
            if (working != null && working.Atm == null && working.OrderState == OrderState.Working)
                Cancel(working);
        }

        private IOrder Enter(bool isLong, string signalName)
        {
            if (position.MarketPosition == (isLong ? MarketPosition.Long : MarketPosition.Short)
                || workingOrders.Any(o => o.Atm == null && o.Role == OrderRole.Entry && o.IsBuy == isLong))
                return null;
            if (position.Signed != 0 && !ExitWorking)
                Submit(new Order("Close position", positionEntrySignal, OrderRole.Exit, isLong ? OrderAction.BuyToCover : OrderAction.Sell, OrderType.Market, position.Quantity, 0, 0));
            return Submit(new Order(signalName, null, OrderRole.Entry, isLong ? OrderAction.Buy : OrderAction.SellShort, OrderType.Market, DefaultQuantity, 0, 0));
        }

        private IOrder Exit(bool isLong, string fromEntrySignal)
        {
            if (position.MarketPosition != (isLong ? MarketPosition.Long : MarketPosition.Short) || ExitWorking
                || (!string.IsNullOrEmpty(fromEntrySignal) && fromEntrySignal != positionEntrySignal))
                return null;
            return Submit(new Order(isLong ? "Sell" : "Buy to cover", positionEntrySignal, OrderRole.Exit, isLong ? OrderAction.Sell : OrderAction.BuyToCover, OrderType.Market, position.Quantity, 0, 0));
        }

        private bool ExitWorking => workingOrders.Any(o => o.Atm == null && o.Role == OrderRole.Exit);

        private Order Submit(Order order)
        {
            workingOrders.Add(order);
            if (order.Atm == null)
                OnOrderUpdate(order);
            return order;
        }

        private void Cancel(Order order)
        {
            workingOrders.Remove(order);
            order.OrderState = OrderState.Cancelled;
            if (order.Atm == null)
                OnOrderUpdate(order);
        }

        private void Protect(Dictionary<string, KeyValuePair<CalculationMode, double>> settings, OrderRole role, string fromEntrySignal, CalculationMode mode, double value)
        {
            settings[fromEntrySignal ?? string.Empty] = new KeyValuePair<CalculationMode, double>(mode, value);
            Order working = workingOrders.FirstOrDefault(o => o.Atm == null && o.Role == role && o.TrailDistance == 0 && o.FromEntrySignal == fromEntrySignal);
            if (working == null)
                return;
            double price = ProtectionPrice(mode, value, position.AvgPrice, !working.IsBuy, role == OrderRole.StopLoss);
            if (role == OrderRole.StopLoss)
                working.StopPrice = price;
            else
                working.LimitPrice = price;
            OnOrderUpdate(working);
        }

        /// <summary>
        /// The price of a stop (below a long's entry price, above a short's) or a target (the
        /// other side), rounded to the tick.
        /// </summary>
        private double ProtectionPrice(CalculationMode mode, double value, double entryPrice, bool isLong, bool isStop)
        {
            if (mode == CalculationMode.Price)
                return Bars.RoundToTick(value);
            double distance = Distance(mode, value, entryPrice);
            return Bars.RoundToTick(entryPrice + (isLong == isStop ? -distance : distance));
        }

        private double Distance(CalculationMode mode, double value, double entryPrice)
        {
            switch (mode)
            {
                case CalculationMode.Ticks:
                    return value * Bars.TickSize;
                case CalculationMode.Percent:
                    return entryPrice * value;
                default:
                    return Math.Abs(entryPrice - value);
            }
        }

        /// <summary>
        /// The stop loss or trailing stop and the profit target set for a filled entry's signal.
        /// </summary>
        private void SubmitProtection(Order entry)
        {
            bool isLong = entry.IsBuy;
            OrderAction exit = isLong ? OrderAction.Sell : OrderAction.BuyToCover;
            KeyValuePair<CalculationMode, double> setting;
            if (stopLosses.TryGetValue(entry.Name, out setting))
                Submit(new Order("Stop loss", entry.Name, OrderRole.StopLoss, exit, OrderType.Stop, position.Quantity, 0,
                    ProtectionPrice(setting.Key, setting.Value, position.AvgPrice, isLong, true)));
            else if (trailStops.TryGetValue(entry.Name, out setting))
            {
                double distance = Distance(setting.Key, setting.Value, position.AvgPrice);
                Submit(new Order("Trail stop", entry.Name, OrderRole.StopLoss, exit, OrderType.Stop, position.Quantity, 0,
                    Bars.RoundToTick(position.AvgPrice + (isLong ? -distance : distance))) { TrailDistance = distance });
            }
            if (profitTargets.TryGetValue(entry.Name, out setting))
                Submit(new Order("Profit target", entry.Name, OrderRole.ProfitTarget, exit, OrderType.Limit, position.Quantity,
                    ProtectionPrice(setting.Key, setting.Value, position.AvgPrice, isLong, false), 0));
        }

        /// <summary>
        /// Fills the working orders that the bar reaches: market orders first, then stops, then
        /// limits, each time looking again, since a fill places or cancels orders. Then the
        /// trailing stops follow the bar.
        /// </summary>
        private void FillOrders(Bar bar)
        {
            bool filled = true;
            while (filled)
            {
                filled = false;
                foreach (Order order in workingOrders.OrderBy(o => o.OrderType == OrderType.Market ? 0 : o.OrderType == OrderType.Stop ? 1 : 2).ToList())
                {
                    double price;
                    if (Reaches(order, bar, out price))
                    {
                        Fill(order, price, bar.Time);
                        filled = true;
                        break;
                    }
                }
            }
            foreach (Order order in workingOrders.Where(o => o.TrailDistance > 0).ToList())
            {
                double stop = Bars.RoundToTick(order.IsBuy ? bar.Low + order.TrailDistance : bar.High - order.TrailDistance);
                if (order.IsBuy ? stop < order.StopPrice : stop > order.StopPrice)
                {
                    order.StopPrice = stop;
                    if (order.Atm == null)
                        OnOrderUpdate(order);
                }
            }
        }

        private static bool Reaches(Order order, Bar bar, out double price)
        {
            price = bar.Open;
            switch (order.OrderType)
            {
                case OrderType.Market:
                    return true;
                case OrderType.Stop:
                    if (order.IsBuy ? bar.Open >= order.StopPrice : bar.Open <= order.StopPrice)
                        return true;
                    price = order.StopPrice;
                    return order.IsBuy ? bar.High >= order.StopPrice : bar.Low <= order.StopPrice;
                default:
                    if (order.IsBuy ? bar.Open <= order.LimitPrice : bar.Open >= order.LimitPrice)
                        return true;
                    price = order.LimitPrice;
                    return order.IsBuy ? bar.Low <= order.LimitPrice : bar.High >= order.LimitPrice;
            }
        }

        private void Fill(Order order, double price, DateTime time)
        {
            workingOrders.Remove(order);
            order.OrderState = OrderState.Filled;
            order.Filled = order.Quantity;
            order.AvgFillPrice = price;
            var execution = new Execution(order, price, time);
            executions.Add(execution);
            if (order.Atm != null)
            {
                AtmFilled(order);
                return;
            }
            position.Apply(order.IsBuy, order.Quantity, price);
            if (order.Role == OrderRole.Entry)
                positionEntrySignal = order.Name;
            OnOrderUpdate(order);
            OnExecution(execution);
            OnPositionUpdate(position);
            if (position.Signed == 0)
            {
                // The exits of the closed position go; an entry still working stays.
                positionEntrySignal = string.Empty;
                foreach (Order exit in workingOrders.Where(o => o.Atm == null && o.Role != OrderRole.Entry).ToList())
                    Cancel(exit);
            }
            if (order.Role == OrderRole.Entry)
                SubmitProtection(order);
        }
    }
}
