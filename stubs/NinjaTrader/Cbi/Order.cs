// Stand-in for the trading platform's order, execution and position (not the platform itself): what the
// stand-in's simulated fills record. An order belongs to the strategy's managed orders or to one ATM strategy.
using System;

namespace NinjaTrader.Cbi
{
    /// <summary>What an order does for the position it belongs to.</summary>
    internal enum OrderRole
    {
        Entry,
        Exit,
        StopLoss,
        ProfitTarget
    }

    internal class Order : IOrder
    {
        public Order(string name, string fromEntrySignal, OrderRole role, OrderAction action, OrderType type, int quantity, double limitPrice, double stopPrice)
        {
            Name = name;
            FromEntrySignal = fromEntrySignal ?? string.Empty;
            Role = role;
            OrderAction = action;
            OrderType = type;
            Quantity = quantity;
            LimitPrice = limitPrice;
            StopPrice = stopPrice;
            OrderState = OrderState.Working;
        }

        public string Name { get; }
        public OrderType OrderType { get; }
        public OrderState OrderState { get; internal set; }
        public double AvgFillPrice { get; internal set; }
        public double LimitPrice { get; internal set; }
        public double StopPrice { get; internal set; }

        internal string FromEntrySignal { get; }
        internal OrderAction OrderAction { get; }
        internal int Quantity { get; }
        internal int Filled { get; set; }

        internal OrderRole Role { get; }

        /// <summary>The ATM strategy the order belongs to; null for the strategy's own orders.</summary>
        internal object Atm { get; set; }

        /// <summary>For a trailing stop: how far it follows behind the best price; 0 for a fixed stop.</summary>
        internal double TrailDistance { get; set; }

        internal bool IsBuy => OrderAction == OrderAction.Buy || OrderAction == OrderAction.BuyToCover;

        public override string ToString()
        {
            return Name + " " + OrderAction + " " + Quantity + " " + OrderType + " " + OrderState;
        }
    }

    internal class Execution : IExecution
    {
        public Execution(Order order, double price, DateTime time)
        {
            Order = order;
            Price = price;
            Quantity = ((Order)order).Quantity;
            Time = time;
        }

        public string Name => Order.Name;
        public IOrder Order { get; }
        public double Price { get; }
        public int Quantity { get; }
        public MarketPosition MarketPosition => ((Order)Order).IsBuy ? MarketPosition.Long : MarketPosition.Short;
        public DateTime Time { get; }
    }

    internal class Position : IPosition
    {
        /// <summary>The quantity held, negative when short.</summary>
        internal int Signed { get; private set; }

        public MarketPosition MarketPosition => Signed > 0 ? MarketPosition.Long : Signed < 0 ? MarketPosition.Short : MarketPosition.Flat;
        public int Quantity => Math.Abs(Signed);
        public double AvgPrice { get; private set; }

        /// <summary>Books a fill: adding to the position averages its price; going through flat starts again at the fill price.</summary>
        internal void Apply(bool buy, int quantity, double price)
        {
            int delta = buy ? quantity : -quantity;
            if (Signed == 0 || Math.Sign(Signed) == Math.Sign(delta))
                AvgPrice = (AvgPrice * Math.Abs(Signed) + price * quantity) / (Math.Abs(Signed) + quantity);
            else if (Math.Abs(delta) > Math.Abs(Signed))
                AvgPrice = price;
            Signed += delta;
            if (Signed == 0)
                AvgPrice = 0;
        }

        public override string ToString()
        {
            return MarketPosition == MarketPosition.Flat ? "Flat" : MarketPosition + " " + Quantity + " @ " + AvgPrice;
        }
    }
}
