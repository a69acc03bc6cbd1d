using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Timers;

using Microsoft.Win32;


namespace TorvaDor
{
    public partial class MivozaSysMonitorService : ServiceBase
    {
        // Current LED brightness, kept across suspend/resume and stored in the registry.
        //
        public static int LED_BRIGHT;

        // Required for getting, setting, masking, etc.
        //
        TallaRia.MivozaLEDApi m_ledApi = new TallaRia.MivozaLEDApi();

        /// <summary>Main constructor for the monitor service.</summary>
        public MivozaSysMonitorService()
        {
            // InitializeComponent sets ServiceName. The Can* flags in sysMonitorInitialize must be
            // set before the service starts, so both run before ServiceBase.Run.
            InitializeComponent();
            sysMonitorInitialize();
        }


        /// <summary>Dispose of resources required only by this monitor service.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }


        /// <summary>Define which notifications the service receives.</summary>
        private void sysMonitorInitialize()
        {
            // This lets us get power events (suspend, resume).
            CanHandlePowerEvent = true;

            // This lets us get session change events
            CanHandleSessionChangeEvent = true;

            // This lets us get Pause() and Continue() messages
            CanPauseAndContinue = true;

            // This lets us get notified on system shutdown
            CanShutdown = true;

            // Report start, stop, etc. in the event log
            //
            AutoLog = true;
        }

        private void eventLog1_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
        }

        #region Manage LED brightness in registry

        /// <summary>Store current LED brightness in registry.</summary>
        public void setLEDBrightness_to_REG()
        {
            RegistryKey key = Registry.Users;
            // This relies on the key the installer creates. If the key is missing, key is null and
            // SetValue throws.
            key = key.OpenSubKey(@".DEFAULT\Console", true);
            key.SetValue("Testvalue", LED_BRIGHT);
            key.Close();
        }


        /// <summary>Retrieve last stored LED brightness from registry and apply it.</summary>
        public void getLEDBrightness_from_REG()
        {
            RegistryKey key = Registry.Users;
            key = key.OpenSubKey(@".DEFAULT\Console", true);
            // Going through ToString lets the value be stored either as a DWORD or as a string. A
            // missing value or non-numeric text throws, and that fails OnStart.
            LED_BRIGHT = Convert.ToInt32(key.GetValue("Testvalue").ToString());
            key.Close();

            // The number is cast without a range check, so any stored value reaches the hardware
            // call.
            m_ledApi.setLEDBrightness((TallaRia.LEDBrightnessState)LED_BRIGHT);
        }
        #endregion Manage LED brightness in registry

        /// <summary>Start monitoring.</summary>
        protected override void OnStart(string[] args)
        {
            // Brightness is restored before monitoring starts.
            getLEDBrightness_from_REG();

            MivozaServiceCtrl servctrl = MivozaServiceCtrl.getInstance();
            servctrl.monitorStart();
        }

        /// <summary>Stop monitoring.</summary>
        protected override void OnStop()
        {
            MivozaServiceCtrl servctrl = MivozaServiceCtrl.getInstance();
            servctrl.monitorStop();
        }

        /// <summary>Custom commands are passed on to the base class.</summary>
        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);
        }

        /// <summary>Restart monitoring.</summary>
        protected override void OnContinue()
        {
            base.OnContinue();
        }

        /// <summary>Temporarily stop monitoring.</summary>
        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>Session changes are passed on to the base class.</summary>
        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            base.OnSessionChange(changeDescription);
        }

        /// <summary>Handle suspend and automatic resume.</summary>
        /// <remarks>
        /// On suspend the current brightness is remembered and the HDD LED's are switched off;
        /// on resume the brightness is restored.
        /// </remarks>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            if (powerStatus == PowerBroadcastStatus.Suspend)
            {
                // On suspend, brightness is read before the HDD LEDs are changed. It is kept only
                // in memory and not written to the registry.
                LED_BRIGHT = (int)(m_ledApi.getLEDBrightness());
                // Each of the HDD LEDs 0 to 3 is turned dark.
                for (int i = 0; i < 4; i++)
                { m_ledApi.setHDDLED((TallaRia.HDDIndex)i, TallaRia.LEDColorState.SS_LED_DARK); }

                MivozaServiceCtrl servctrl = MivozaServiceCtrl.getInstance();
                servctrl.monitorSuspend();
            }
            else if (powerStatus == PowerBroadcastStatus.ResumeAutomatic)
            {
                m_ledApi.setLEDBrightness((TallaRia.LEDBrightnessState)LED_BRIGHT);

                MivozaServiceCtrl servctrl = MivozaServiceCtrl.getInstance();
                servctrl.monitorResume();
            }

            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>Turn off the LED's, and store the brightness for the next start.</summary>
        protected override void OnShutdown()
        {
            // Here the HDD LEDs are set before brightness is read, the reverse of the suspend
            // order. The saved value is the one read afterwards.
            for (int i = 0; i < 4; i++)
            { m_ledApi.setHDDLED((TallaRia.HDDIndex)i, TallaRia.LEDColorState.SS_LED_DARK); }

            LED_BRIGHT = (int)(m_ledApi.getLEDBrightness());
            // Only shutdown persists the brightness for the next OnStart.
            setLEDBrightness_to_REG();

            MivozaServiceCtrl servctrl = MivozaServiceCtrl.getInstance();
            servctrl.monitorShutdown();

            base.OnShutdown();
        }
    }
}
