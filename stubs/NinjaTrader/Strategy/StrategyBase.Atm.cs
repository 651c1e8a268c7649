// Stand-in for the trading platform's ATM strategy calls of a strategy (not the platform itself). An
// ATM strategy enters with one order ("Entry") and, once it fills, protects its own position with
// the stop loss ("Stop1") and profit target ("Target1") of its template (AtmStrategyTemplate); the
// strategy follows it by asking for its state, and closing it cancels its orders and leaves its
// position at market ("Close"). Its orders fill like the strategy's own (StrategyBase.Orders.cs),
// are listed in Executions and raise no order, execution or position update on the strategy; its
// position is not the strategy's. Unlike the platform, which starts ATM strategies only in realtime,
// the stand-in runs them on its recorded bars.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NinjaTrader.Cbi;

namespace NinjaTrader.Strategy
{
    public partial class StrategyBase
    {
        private readonly Dictionary<string, AtmStrategy> atmStrategies = new Dictionary<string, AtmStrategy>();
        private readonly Dictionary<string, Order> atmEntryOrders = new Dictionary<string, Order>();

        /// <summary>A new id for an ATM strategy or its entry order.</summary>
        public string GetAtmStrategyUniqueId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Starts an ATM strategy of the named template under atmStrategyId, entering with an order
        /// known as orderId. False, with a log error, when there is no such template or an id is
        /// taken.
        /// </summary>
        public bool AtmStrategyCreate(OrderAction action, OrderType orderType, double limitPrice, double stopPrice, TimeInForce timeInForce, string orderId, string strategyTemplateName, string atmStrategyId)
        {
            AtmStrategyTemplate template = AtmStrategyTemplate.Find(strategyTemplateName);
            if (template == null)
            {
                Log("There is no ATM strategy template named '" + strategyTemplateName + "'.", LogLevel.Error);
                return false;
            }
            if (string.IsNullOrEmpty(orderId) || string.IsNullOrEmpty(atmStrategyId) || atmEntryOrders.ContainsKey(orderId) || atmStrategies.ContainsKey(atmStrategyId))
            {
                Log("An ATM strategy needs an order id and a strategy id not used before.", LogLevel.Error);
                return false;
            }
            var atm = new AtmStrategy(template);
            var entry = new Order("Entry", null, OrderRole.Entry, action, orderType, template.Quantity, limitPrice, stopPrice) { Atm = atm };
            atmStrategies.Add(atmStrategyId, atm);
            atmEntryOrders.Add(orderId, entry);
            Submit(entry);
            return true;
        }

        /// <summary>
        /// Cancels the ATM strategy's working orders, its entry too, and leaves its position at
        /// market. False when there is no such strategy.
        /// </summary>
        public bool AtmStrategyClose(string atmStrategyId)
        {
            AtmStrategy atm;
            if (atmStrategyId == null || !atmStrategies.TryGetValue(atmStrategyId, out atm))
                return false;
            foreach (Order order in workingOrders.Where(o => o.Atm == atm).ToList())
                Cancel(order);
            if (atm.Position.Signed != 0)
                Submit(new Order("Close", "Entry", OrderRole.Exit, atm.Position.Signed > 0 ? OrderAction.Sell : OrderAction.BuyToCover, OrderType.Market, atm.Position.Quantity, 0, 0) { Atm = atm });
            return true;
        }

        /// <summary>The ATM strategy's position; Flat when there is no such strategy.</summary>
        public MarketPosition GetAtmStrategyMarketPosition(string atmStrategyId)
        {
            AtmStrategy atm;
            return atmStrategyId != null && atmStrategies.TryGetValue(atmStrategyId, out atm) ? atm.Position.MarketPosition : MarketPosition.Flat;
        }

        /// <summary>
        /// The entry order's average fill price, quantity filled and state (an OrderState name);
        /// empty when there is no such order.
        /// </summary>
        public string[] GetAtmStrategyEntryOrderStatus(string orderId)
        {
            Order order;
            if (orderId == null || !atmEntryOrders.TryGetValue(orderId, out order))
                return new string[0];
            return new[] { order.AvgFillPrice.ToString(CultureInfo.InvariantCulture), order.Filled.ToString(CultureInfo.InvariantCulture), order.OrderState.ToString() };
        }

        /// <summary>
        /// Books a fill of an ATM strategy's order: an entry places the template's stop loss and
        /// profit target; once the position is flat, the orders left are cancelled.
        /// </summary>
        private void AtmFilled(Order order)
        {
            var atm = (AtmStrategy)order.Atm;
            atm.Position.Apply(order.IsBuy, order.Quantity, order.AvgFillPrice);
            if (order.Role == OrderRole.Entry)
            {
                bool isLong = order.IsBuy;
                OrderAction exit = isLong ? OrderAction.Sell : OrderAction.BuyToCover;
                double price = atm.Position.AvgPrice, tick = Bars.TickSize;
                if (atm.Template.StopLoss > 0)
                    Submit(new Order("Stop1", "Entry", OrderRole.StopLoss, exit, OrderType.Stop, atm.Position.Quantity, 0,
                        Bars.RoundToTick(price + (isLong ? -1 : 1) * atm.Template.StopLoss * tick)) { Atm = atm });
                if (atm.Template.ProfitTarget > 0)
                    Submit(new Order("Target1", "Entry", OrderRole.ProfitTarget, exit, OrderType.Limit, atm.Position.Quantity,
                        Bars.RoundToTick(price + (isLong ? 1 : -1) * atm.Template.ProfitTarget * tick), 0) { Atm = atm });
            }
            else if (atm.Position.Signed == 0)
                foreach (Order left in workingOrders.Where(o => o.Atm == atm).ToList())
                    Cancel(left);
        }

        private class AtmStrategy
        {
            public AtmStrategy(AtmStrategyTemplate template)
            {
                Template = template;
            }

            public AtmStrategyTemplate Template { get; }
            public Position Position { get; } = new Position();
        }
    }
}
