// Stand-in for the trading platform's saved ATM strategy templates (not the platform itself): the
// platform keeps the templates that its user makes in its order screens; the stand-in keeps them in
// memory, added by the host program. A template enters a quantity and protects it with one stop
// loss and one profit target, in ticks from the entry's fill price (0: none).
using System;
using System.Collections.Generic;

namespace NinjaTrader.Strategy
{
    public class AtmStrategyTemplate
    {
        private static readonly Dictionary<string, AtmStrategyTemplate> templates = new Dictionary<string, AtmStrategyTemplate>();

        public AtmStrategyTemplate(string name, int quantity, int stopLoss, int profitTarget)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A template needs a name.", "name");
            if (quantity < 1 || stopLoss < 0 || profitTarget < 0)
                throw new ArgumentOutOfRangeException("quantity", "The quantity must be at least 1, the stop loss and profit target at least 0.");
            Name = name;
            Quantity = quantity;
            StopLoss = stopLoss;
            ProfitTarget = profitTarget;
        }

        public string Name { get; }
        public int Quantity { get; }

        /// <summary>Ticks from the fill price; 0: no stop loss.</summary>
        public int StopLoss { get; }

        /// <summary>Ticks from the fill price; 0: no profit target.</summary>
        public int ProfitTarget { get; }

        /// <summary>Saves the template, replacing one of the same name.</summary>
        public static void Save(AtmStrategyTemplate template)
        {
            lock (templates)
                templates[template.Name] = template;
        }

        /// <summary>The template saved under the name; null when there is none.</summary>
        internal static AtmStrategyTemplate Find(string name)
        {
            AtmStrategyTemplate template;
            lock (templates)
                return name != null && templates.TryGetValue(name, out template) ? template : null;
        }

        public override string ToString()
        {
            return Name + ": " + Quantity + ", stop loss " + StopLoss + ", profit target " + ProfitTarget + " ticks";
        }
    }
}
