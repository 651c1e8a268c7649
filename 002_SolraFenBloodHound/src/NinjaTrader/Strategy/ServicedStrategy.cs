using System;
using System.Collections.Generic;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.Strategy
{
    /// <summary>
    /// A strategy that offers services, looked up by the service's interface type, like
    /// ServicedIndicator: the same platform-backed services (IIndicatorState, IBarData,
    /// IInstrumentInfo, IChartInfo, IIndicatorManager and IOutputDataCreator), read from the
    /// strategy when called. Its trade managers take tick sizes and indicators from them. A
    /// subclass adds its own with AddService; one added for a type already registered replaces it.
    /// </summary>
    public class ServicedStrategy : Strategy, IIndicatorServices
    {
        private readonly ServicedIndicator.ServiceRegistry _services;
        private readonly ServicedIndicator.PlatformServiceProvider _platformServices;

        public ServicedStrategy()
        {
            _platformServices = new ServicedIndicator.PlatformServiceProvider(this);
            _services = new ServicedIndicator.ServiceRegistry(this, _platformServices);
        }

        #region IIndicatorServices

        /// <summary>
        /// Registers the service for T, replacing one registered before.
        /// </summary>
        public void AddService<T>(T service) => _services.Add(service);

        public T GetService<T>() => _services.Get<T>();

        public bool SupportsService<T>() => _services.Supports<T>();

        #endregion

        /// <summary>
        /// Has the platform run the indicator on the strategy's bars (see Add(IndicatorBase)), for
        /// the add-on's indicator methods such as SiBloodHoundServiceExt.
        /// </summary>
        internal void AddIndicator(IndicatorBase indicator)
        {
            Add(indicator);
        }

        /// <summary>
        /// Ends the indicators made through the indicator manager and drops them.
        /// </summary>
        protected override void OnTermination()
        {
            base.OnTermination();
            _platformServices.RemoveAllIndicators();
        }
    }
}
