/*
 * xUnit tests run the libraries against the test environment, each class starting from TestEnv's
 * setup through EnvTest. They cover the kill tool against fake processes and the registry and ini
 * settings stores. They check the hardware factory's LED, write-protect, watchdog and sensor calls
 * against driver entries, and the status ratings at their limits. The last tests cover the sensor
 * name tables and the display strings.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using MivozaRecApi;
using TallaRia;
using TorvaDor;
using Xunit;

namespace Tests
{
    public class KillToolTests : EnvTest
    {
        [Fact]
        public void EndsEveryProcessNamedMivozaWHSService()
        {
            // A copy of /bin/sleep under the service's name gives two processes the tool must find
            // by name. Each sleeps 60 s, so neither can have exited on its own within the 5 s
            // waits.
            string fake = Path.Combine(TestEnv.Dir, "MivozaWHSService");
            File.Copy("/bin/sleep", fake, true);
            Process.Start("chmod", "+x " + fake).WaitForExit();
            Process first = Process.Start(fake, "60"), second = Process.Start(fake, "60");
            // The tool runs under mono, and the test waits for it to exit before checking the two
            // processes.
            Process.Start("mono", Path.Combine(TestEnv.BinDir, "ConsoleApplication4.exe")).WaitForExit();
            Assert.True(first.WaitForExit(5000) && second.WaitForExit(5000));
        }
    }

    public class SettingsStoreTests : EnvTest
    {
        /// <summary>
        /// OpenSubKey gives null when the key is absent, so this helper needs .DEFAULT\Console to
        /// exist.
        /// </summary>
        static string Flag()
        {
            return Registry.Users.OpenSubKey(@".DEFAULT\Console").GetValue("install_flag").ToString();
        }

        [Fact]
        public void RegistryStoreWritesDefaultsOnlyOnFirstInstall()
        {
            // Resetting install_flag to 0 makes the next store act as on a first install. It is
            // then expected to set the flag to 1 and write the defaults read below.
            Registry.Users.OpenSubKey(@".DEFAULT\Console", true).SetValue("install_flag", 0);
            MivozaRecInterface store = new MivozaRegApi();
            Assert.Equal("1", Flag());
            Assert.Equal("90", store.ReadValue("HealthMon", "Thermal_CPU_WUPPER"));
            Assert.Equal("4650", store.ReadValue("HealthMon", "Voltage_AUX_CLOWER"));

            // A fresh store reads the change back, so the write must reach the registry, not just
            // this instance. The last line writes the default 90 back.
            store.WriteValue("HealthMon", "Thermal_CPU_WUPPER", "80");
            Assert.Equal("80", new MivozaRegApi().ReadValue("HealthMon", "Thermal_CPU_WUPPER"));
            // A value that does not exist reads as an empty string, not null.
            Assert.Equal("", store.ReadValue("HealthMon", "NoSuchValue"));
            store.WriteValue("HealthMon", "Thermal_CPU_WUPPER", "90");
        }

        [Fact]
        public void IniStoreWritesDefaultsToANewFile()
        {
            // On Unix, backslashes and the drive letter are ordinary name characters, so
            // Path.Combine gives one file with that whole name inside TestEnv.Dir.
            string ini = Path.Combine(TestEnv.Dir, @"C:\Program Files\WHS Suite\Mivoza.ini");
            // Deleting the file first means the constructor finds no ini and must create it, as
            // the Exists check then expects.
            File.Delete(ini);
            MivozaRecInterface store = new MivozaIniApi();
            Assert.True(File.Exists(ini));
            Assert.Equal("2035", store.ReadValue("HealthMon", "FanSYS_WUPPER"));
            store.WriteValue("HDDInfo", "disk-1", "3");
            Assert.Equal("3", new MivozaIniApi().ReadValue("HDDInfo", "disk-1"));
            Assert.Equal("", store.ReadValue("HDDInfo", "disk-2"));
        }
    }

    public class HardwareApiTests : EnvTest
    {
        readonly TallaRiaFactory factory = new TallaRiaFactory();

        [Fact]
        public void EachLedIsSetAndReadBack()
        {
            MivozaLEDApi led = factory.createLEDApi();
            // One plain colour and one blinking colour are set on the status LED.
            foreach (LEDColorState colour in new[] { LEDColorState.SS_LED_RED, LEDColorState.SS_LED_BLINKING_BLUE })
            {
                led.setStatusLED(colour);
                Assert.Equal(colour, led.getStatusLED());
            }
            // After the loop, driver entry 1 must hold the blinking colour's tag_sensor_status
            // value printed as an unsigned number.
            Assert.Equal(((uint)tag_sensor_status.SS_LED_BLINKING_BLUE).ToString(), TestEnv.Driver("1"));
            led.setPowerLED(LEDColorState.SS_LED_BLINKING_BLUE);
            Assert.Equal(LEDColorState.SS_LED_BLINKING_BLUE, led.getPowerLED());
            // The test expects red to be refused for the power LED, so the earlier blinking blue
            // is still read back.
            led.setPowerLED(LEDColorState.SS_LED_RED);
            Assert.Equal(LEDColorState.SS_LED_BLINKING_BLUE, led.getPowerLED());
            led.setBackupLED(LEDColorState.SS_LED_BLUE);
            Assert.Equal(LEDColorState.SS_LED_BLUE, led.getBackupLED());
            // Bays 0 to 3 map to driver entries 2 to 5; for example, bay 1 is written to entry 3.
            for (int bay = 0; bay < 4; bay++)
            {
                led.setHDDLED((HDDIndex)bay, LEDColorState.SS_LED_PURPLE);
                Assert.Equal(LEDColorState.SS_LED_PURPLE, led.getHDDLED((HDDIndex)bay));
                Assert.Equal("32771", TestEnv.Driver((2 + bay).ToString()));
            }
            led.setLEDBrightness(LEDBrightnessState.LEDBR_4);
            Assert.Equal(LEDBrightnessState.LEDBR_4, led.getLEDBrightness());
            Assert.Equal("33284", TestEnv.Driver("6"));
        }

        [Fact]
        public void FlashWriteProtectionTurnsOnAndOff()
        {
            MivozaFwpApi fwp = factory.createFwpApi();
            // Enable is checked through isFwpEnable, and after disable, entry 18 must hold the
            // value written for the off state.
            fwp.setFwpEnable();
            Assert.True(fwp.isFwpEnable());
            fwp.setFwpDisable();
            Assert.False(fwp.isFwpEnable());
            Assert.Equal("36864", TestEnv.Driver("18"));
        }

        [Fact]
        public void WatchdogIsSetKickedAndDisabled()
        {
            MivozaWDTApi wdt = factory.createWDTApi();
            // The kick counter starts at 0, so two kicks must read back as exactly "2".
            TestEnv.SetDriver("kicks", 0);
            // setWatchDog is expected to return 0 and write the 60 s timeout to the watchdog
            // entry. Disabling writes "off".
            Assert.Equal(0, wdt.setWatchDog(60));
            Assert.Equal("60", TestEnv.Driver("watchdog"));
            wdt.kickWatchDog();
            wdt.kickWatchDog();
            Assert.Equal("2", TestEnv.Driver("kicks"));
            wdt.disableWatchDog();
            Assert.Equal("off", TestEnv.Driver("watchdog"));
        }

        [Fact]
        public void ReadingsComeFromTheDriver()
        {
            // SetDriver takes entry/value pairs: 9=45 is the CPU, 11=35 the backplane and 14=3300
            // the 3.3 V rail. The voltages come back scaled, so 3300 reads as 3.3 and 1500 as 1.5.
            TestEnv.SetDriver(8, 1500, 9, 45, 11, 35, 14, 3300, 16, 1500);
            Assert.Equal(1500, factory.createFanApi().getBottomFan());
            Assert.Equal(45, factory.createThermalApi().getCpu());
            Assert.Equal(35, factory.createThermalApi().getBackPlane());
            Assert.Equal(3.3f, factory.createVoltageApi().getV33());
            Assert.Equal(1.5f, factory.createVoltageApi().getV15Core());
        }

        [Fact]
        public void RatingsCountTheLimitsThemselvesAsOutOfRange()
        {
            MivozaFanApi fan = factory.createFanApi();
            // Each pair brackets a limit: 2034 is normal but 2035, the FanSYS_WUPPER default of
            // the ini test, is already a warning. So a reading equal to a limit counts as out of
            // range; 684 and 608 check the low side the same way.
            Assert.Equal(MivozaHwStatus.MIVOZA_NORMAL, fan.getStatusBottomFan(2034));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, fan.getStatusBottomFan(2035));
            Assert.Equal(MivozaHwStatus.MIVOZA_CRITICAL, fan.getStatusUpperFan(2220));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, fan.getStatusBottomFan(684));
            Assert.Equal(MivozaHwStatus.MIVOZA_CRITICAL, fan.getStatusBottomFan(608));

            MivozaThermalApi thermal = factory.createThermalApi();
            // 90 is the Thermal_CPU_WUPPER default seen in the registry test, and 89 is the
            // highest normal reading.
            Assert.Equal(MivozaHwStatus.MIVOZA_NORMAL, thermal.getStatusCPU(89));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, thermal.getStatusCPU(90));
            Assert.Equal(MivozaHwStatus.MIVOZA_CRITICAL, thermal.getStatusCPU(95));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, thermal.getStatusBackPlane(70));
            Assert.Equal(MivozaHwStatus.MIVOZA_NORMAL, thermal.getStatusSys(120));

            MivozaVoltageApi voltage = factory.createVoltageApi();
            Assert.Equal(MivozaHwStatus.MIVOZA_NORMAL, voltage.getStatusV33(3.3f));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, voltage.getStatusV33(3.465f));
            Assert.Equal(MivozaHwStatus.MIVOZA_CRITICAL, voltage.getStatusV5(4.65f));
            Assert.Equal(MivozaHwStatus.MIVOZA_WARNING, voltage.getStatusVccp(0.665f));
        }

        [Fact]
        public void SensorTypeDeviceAndStatusNames()
        {
            // The sensor's own type and location do not affect these lookups, since each method
            // names its argument. Values outside the tables give "Unknown", and a plain number
            // such as 45 gives its digits.
            var sensor = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_STATUS);
            Assert.Equal("FAN", sensor.SensorTypeName(tag_sensor_type.ST_FAN));
            Assert.Equal("Unknown", sensor.SensorTypeName(tag_sensor_type.ST_ALL));
            Assert.Equal("HDD LED2", sensor.SensorDeviceName(tag_sensor_location.SL_LED_HDD_2));
            Assert.Equal("Fan1 tach", sensor.SensorDeviceName(tag_sensor_location.SL_FAN_TACH_BOTTOM));
            Assert.Equal("Level(7)", sensor.SensorStatusName(tag_sensor_status.SS_LED_BRIGHTNESS_7));
            Assert.Equal("Enable", sensor.SensorStatusName(tag_sensor_status.SS_FWP_ON));
            Assert.Equal("Unknown", sensor.SensorStatusName(tag_sensor_status.SS_SENSOR_ERRCODE));
            Assert.Equal("45", sensor.SensorStatusName(45));
        }
    }

    public class DisplayStringTests : EnvTest
    {
        [Fact]
        public void SensorAndBayTitlesHaveDisplayStrings()
        {
            MivozaMUI mui = new MivozaMUI();
            Assert.Equal("CPU Temperature", mui.GetMUIString("TorlatoWHS.HWComponent.TempCPU"));
            // Bay keys count from zero, so HDD2 is shown as bay 3.
            Assert.Equal("Hard Drive Bay 3", mui.GetMUIString("TorlatoWHS.Drive.HDD2"));
            Assert.Equal("Port", mui.GetMUIString("TorlatoWHS.String1"));
        }
    }
}
