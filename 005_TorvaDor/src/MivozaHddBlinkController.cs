using System.Threading;
using TallaRia;

namespace TorvaDor
{
    /// <summary>
    /// Blinks the HDD LEDs: one thread per bay switches the bay's LED between a colour and dark
    /// until Stop is called. One instance is shared by every LED controller.
    /// </summary>
    public class MivozaHddBlinkController
    {
        private static MivozaHddBlinkController m_instance = null;

        private MivozaLEDApi m_LEDfunc = new TallaRiaFactory().createLEDApi();
        private Thread[] m_blinkThread = new Thread[4];
        private ManualResetEvent[] m_stopEvent = new ManualResetEvent[4];

        public static MivozaHddBlinkController getInstance()
        {
            lock (typeof(MivozaHddBlinkController))
            {
                if (m_instance == null)
                    m_instance = new MivozaHddBlinkController();
                return m_instance;
            }
        }

        public bool isBlinkRun(int index)
        {
            lock (this)
            {
                return m_blinkThread[index] != null;
            }
        }

        /// <summary>
        /// Start blinking the bay's LED in the colour; a blink already running on that bay is
        /// left as it is.
        /// </summary>
        public void Start(int index, LEDColorState color)
        {
            lock (this)
            {
                if (m_blinkThread[index] != null)
                    return;
                ManualResetEvent stop = new ManualResetEvent(false);
                m_stopEvent[index] = stop;
                m_blinkThread[index] = new Thread(() =>
                {
                    do
                    {
                        m_LEDfunc.setHDDLED((HDDIndex)index, color);
                        if (stop.WaitOne(500))
                            break;
                        m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.LED_COLOR_STATUS_OFF);
                    } while (!stop.WaitOne(500));
                });
                m_blinkThread[index].IsBackground = true;
                m_blinkThread[index].Start();
            }
        }

        /// <summary>Stop the bay's blink and wait until its thread has ended.</summary>
        public void Stop(int index)
        {
            lock (this)
            {
                if (m_blinkThread[index] == null)
                    return;
                m_stopEvent[index].Set();
                m_blinkThread[index].Join();
                m_blinkThread[index] = null;
            }
        }
    }
}
