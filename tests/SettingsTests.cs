/*
 * Checks that settings written by one Preference are read back by a new one. Also checks that
 * DateCertification follows the trial through two registry keys under the current user. The trial
 * test deletes both keys first, so the first check sees a new install and the second a running
 * trial. It then backdates the stored start by 31 days and expects expiry, including after the
 * second key is deleted again.
 */
using System;
using Microsoft.Win32;
using ZallaRia.bean;
using ZallaRia.common;
using Xunit;

namespace ZallaRia.Tests
{
    // Settings and the trial, kept in the registry (Mono's, under the test run's own HOME).
    [Collection("registry")]
    public class SettingsTests
    {
        [Fact]
        public void PreferenceIsSavedAndReadBack()
        {
            // The folder has a fixed name reused across runs, and CreateDirectory succeeds whether
            // or not it already exists.
            string share = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zr-pref-share")).FullName;
            Preference pref = new Preference();
            pref.update(Const.SettingIndex.NAME, "Studio");
            pref.update(Const.SettingIndex.PASSWORD, "4321");
            pref.update(Const.SettingIndex.ROOT, share);
            // STREAMING stored for the music mode reads back as the text "1".
            pref.update(Const.SettingIndex.SEND_MODE_MUSIC, Const.Default.STREAMING);

            Preference read = new Preference();
            Assert.Equal("Studio", read.Name);
            Assert.Equal("4321", read.Password);
            Assert.Equal(share, read.Rootpath);
            Assert.Equal("1", read.ModeMusic);
        }

        [Fact]
        public void TrialRunsThirtyDaysFromFirstStart()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Agent", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Privinix\Var", false);
            DateCertification cert = new DateCertification();

            Assert.Equal(Const.DateCheckResult.RESULT_NEW_INSTALLED, cert.checkValidDate());
            Assert.Equal(Const.DateCheckResult.RESULT_SUCCESS, cert.checkValidDate());

            // 31 × 86,400,000 = 2,678,400,000 ms, which is more than Int32 can hold, so the L
            // suffix keeps the product a long.
            long past = Utils.CurrentTimeMillis() - 31L * 86400000;
            using (RegistryKey agent = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Agent", true))
            {
                // The trial start is stored as the decimal text of a millisecond count.
                agent.SetValue("Stk", past.ToString());
            }
            Assert.Equal(Const.DateCheckResult.RESULT_DATE_EXPIRED, cert.checkValidDate());
            // Reinstalling (the app's own keys gone) does not restart the trial.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Privinix\Var", false);
            // Only the second key is gone, and the backdated value under the first still gives an
            // expired result.
            Assert.Equal(Const.DateCheckResult.RESULT_DATE_EXPIRED, cert.checkValidDate());
        }
    }
}
