/*
 * Hands out a new instance of each hardware wrapper on every call. Nothing is cached, so callers
 * own each object they receive.
 */
namespace TallaRia
{
    public class TallaRiaFactory
    {
        public TallaRiaFactory()
        { }

        public MivozaLEDApi createLEDApi()
        { return (new MivozaLEDApi()); }

        public MivozaFwpApi createFwpApi()
        { return (new MivozaFwpApi()); }

        public MivozaThermalApi createThermalApi()
        { return (new MivozaThermalApi()); }

        /// <summary>
        /// The voltage and fan wrappers read their limits from settings in their constructors, so
        /// each create call reads them again.
        /// </summary>
        public MivozaVoltageApi createVoltageApi()
        { return (new MivozaVoltageApi()); }

        public MivozaFanApi createFanApi()
        { return (new MivozaFanApi()); }

        public MivozaWDTApi createWDTApi()
        { return (new MivozaWDTApi()); }

        public MivozaEventApi createEventApi()
        { return (new MivozaEventApi()); }
    }
}
