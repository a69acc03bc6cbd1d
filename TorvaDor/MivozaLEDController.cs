using TallaRia;

namespace TorvaDor
{
    public class MivozaLEDController
    {
        private MivozaLEDApi m_LEDfunc;
        private MivozaHddBlinkController m_hdLedBlink;

        /// <summary>
        /// Each controller gets its own LED API, but all controllers share the one blink controller
        /// returned by getInstance.
        /// </summary>
        public MivozaLEDController() 
        {
            TallaRiaFactory factory = new TallaRiaFactory();
            m_LEDfunc = factory.createLEDApi();

            m_hdLedBlink = MivozaHddBlinkController.getInstance();
        }

        /// <summary>
        /// Force set the hard disk LED healthy (BLUE)
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedHealthy(int index)
        {
            //check if the blink need to be stopped first
            if(m_hdLedBlink.isBlinkRun(index))
            {
                // Any running blink is stopped first, so a blink thread does not overwrite the
                // steady color just set.
                m_hdLedBlink.Stop(index);
            }
            // The int is cast straight to HDDIndex with no range check, so callers must keep to
            // valid slots.
            m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.SS_LED_BLUE);
        }
        /// <summary>
        /// Force set the hard disk LED uninitaled (PURPLE)
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedUnknow(int index)
        {
            //check if the blink need to be stopped first
            if(m_hdLedBlink.isBlinkRun(index))
            {
                m_hdLedBlink.Stop(index);
            }
            m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.SS_LED_PURPLE);
        }
        /// <summary>
        /// Force turn off the LED
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedTurnOff(int index)
        {
            //check if the blink need to be stopped first
            if(m_hdLedBlink.isBlinkRun(index))
            {
                m_hdLedBlink.Stop(index);
            }
            m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.SS_LED_DARK);
        }
        /// <summary>
        /// Start the LED blink to warn the fail state of hard disk
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedFail(int index)
        {
            if (m_hdLedBlink.isBlinkRun(index))
            {
                 // Restarting a blink with a new color requires stopping the old one first,
                 // otherwise two blinks could run for the same slot.
                 m_hdLedBlink.Stop(index);
            }

            // Red here means blinking, handled by the blink controller; compare
            // setHDDLedShutdownFail for steady red.
            m_hdLedBlink.Start(index, LEDColorState.SS_LED_RED);
        }
        /// <summary>
        /// Force set the LED to fail state without blink means hard disk is remove when server is shutting down
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedShutdownFail(int index)
        {
            if (m_hdLedBlink.isBlinkRun(index))
            {
                m_hdLedBlink.Stop(index);
            }

            // Steady red, unlike setHDDLedFail, so the state holds while no blink thread is
            // running during shutdown.
            m_LEDfunc.setHDDLED((HDDIndex)index, LEDColorState.SS_LED_RED);
        }
        /// <summary>
        /// Set the hard disk LED as processing state (BLINKING PURPLE)
        /// </summary>
        /// <param name="index">the index of led unit, 0~3</param>
        public void setHDDLedProcessing(int index)
        {
            if (m_hdLedBlink.isBlinkRun(index))
            {
                m_hdLedBlink.Stop(index);
            }

            // Purple blinking means processing; steady purple from setHDDLedUnknow means
            // uninitialized.
            m_hdLedBlink.Start(index, LEDColorState.SS_LED_PURPLE);
        }
        /// <summary>
        /// Set the Status LED as health state (BLUE)
        /// </summary>
        public void setStatusLedHealthy()
        {
            // The status, power and backup LEDs have no blink state, so these setters write the
            // color directly.
            m_LEDfunc.setStatusLED(LEDColorState.SS_LED_BLUE);
        }
        /// <summary>
        /// Set the Status LED as critical state (RED)
        /// </summary>
        public void setStatusLedCritical()
        {
            m_LEDfunc.setStatusLED(LEDColorState.SS_LED_RED);
        }
        /// <summary>
        /// Set the Status LED as uninitialed IP state (PURPLE)
        /// </summary>
        public void setStatusLedUnInitial()
        {
            m_LEDfunc.setStatusLED(LEDColorState.SS_LED_PURPLE);
        }
        /// <summary>
        /// Set the Status LED as ShutDown state (BLINKING BLUE)
        /// </summary>
        public void setStatusLedShutdown()
        {
            m_LEDfunc.setStatusLED(LEDColorState.SS_LED_BLINKING_BLUE);
        }
        /// <summary>
        /// Turn off the Status LED
        /// </summary>
        public void setStatusLedTurnOff()
        {
            m_LEDfunc.setStatusLED(LEDColorState.SS_LED_DARK);
        }
        /// <summary>
        /// Set the Power LED as S0 state (BLUE)
        /// </summary>
        public void setPowerLedS0()
        {
            m_LEDfunc.setPowerLED(LEDColorState.SS_LED_BLUE);
        }
        /// <summary>
        /// Set the Power LED as S3 state (BLINKING BLUE)
        /// </summary>
        public void setPowerLedS3()
        {
            m_LEDfunc.setPowerLED(LEDColorState.SS_LED_BLINKING_BLUE);
        }
        /// <summary>
        /// Turn off the Power LED
        /// </summary>
        public void setPowerLedTurnOff()
        {
            m_LEDfunc.setPowerLED(LEDColorState.SS_LED_DARK);
        }
        /// <summary>
        /// Set the Backup LED as processing state (BLINKING BLUE)
        /// </summary>
        public void setBackupLedProcessing()
        {
            m_LEDfunc.setBackupLED(LEDColorState.SS_LED_BLINKING_BLUE);
        }
        /// <summary>
        /// Set the Backup LED as complete state (BLUE)
        /// </summary>
        public void setBackupLedComplete()
        {
            m_LEDfunc.setBackupLED(LEDColorState.SS_LED_BLUE);
        }
        /// <summary>
        /// Turn off the Backup LED
        /// </summary>
        public void setBackupLedTurnOff()
        {
            m_LEDfunc.setBackupLED(LEDColorState.SS_LED_DARK);
        }
        /// <summary>
        /// Adjust the luminosity for all LED on chassis (dim/normal/bright)
        /// </summary>
        /// <param name="level">State of brightness level</param>
        public void setLedBrightness(LEDBrightnessState level)
        {
            // This applies to every chassis LED at once, not a single unit.
            m_LEDfunc.setLEDBrightness(level);
        }
    }
}
