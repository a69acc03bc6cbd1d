using System.Collections.Generic;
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
        private Dictionary<int, Thread> m_blinkThread = new Dictionary<int, Thread>();
        private Dictionary<int, ManualResetEvent> m_stopEvent = new Dictionary<int, ManualResetEvent>();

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
                return m_blinkThread.ContainsKey(index);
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
                if (m_blinkThread.ContainsKey(index))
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
                        m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.SS_LED_DARK);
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
                if (!m_blinkThread.ContainsKey(index))
                    return;
                m_stopEvent[index].Set();
                m_blinkThread[index].Join();
                m_stopEvent[index].Close();
                m_blinkThread.Remove(index);
                m_stopEvent.Remove(index);
            }
        }
    }
}
