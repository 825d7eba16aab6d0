/*
 * Enforces a trial period and an unlimited flag through values in the current user's registry,
 * split over two keys: Software\Microsoft\Agent (Un, Stk, Ctk, Ftk) and Software\Privinix\Var (Sd,
 * Cd, Version, Ftk). checkValidDate is the entry point. It reads the Var key through
 * readDateFromFile and then either records first-run times with setExpirationDate, judges the
 * stored record with isValid, or moves the last-seen time forward with updateResumeDate. Times are
 * millisecond counts from Utils.CurrentTimeMillis written as strings, passed between helpers as
 * "setup=current" and split on "=" by the writers. Most methods catch registry errors and print
 * them to the console instead of throwing.
 */
using System;
using System.Text.RegularExpressions;
using ZallaRia.bean;

namespace ZallaRia.common
{
    public class DateCertification
    {
        /// <summary>
        /// Each construction runs the default seeding, so the first getInstance call is what writes
        /// the defaults for the shared instance.
        /// </summary>
        public DateCertification()
        {
            registerDefaultCertification();
        }

        /// <summary>
        /// Shared instance, created lazily by getInstance. The public constructor still allows
        /// separate instances, and each of them runs the default seeding again.
        /// </summary>
        private static DateCertification dateCertification;
        public static DateCertification getInstance()
        {

            if (dateCertification == null)
            {
                dateCertification = new DateCertification();
                return dateCertification;
            }
            else
            {
                return dateCertification;
            }
        }

        //registry 
        private void registerDefaultCertification()
        {
            // Writes Un as "CN" when it is missing or empty, and Ftk as "0" when it is missing.
            // Existing values are left alone, so a stored "C" flag or an Ftk of "1" survives
            // restarts. If Software\Microsoft cannot be opened for writing, the null key throws
            // inside the try and only a console line results.
            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey agent;

                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", true);
                agent = software.OpenSubKey("Agent", true);
                if (agent == null)
                {
                    agent = software.CreateSubKey("Agent");
                }

                string cert = (string)agent.GetValue("Un");
                if (cert == null || cert.Equals(string.Empty))
                {
                    agent.SetValue("Un", "CN");
                }

                string time_expired = (string)agent.GetValue("Ftk");
                if (time_expired == null)
                {
                    agent.SetValue("Ftk", "0");
                }

                agent.Close();
                software.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("writeTimeExpiredKey :" + e.ToString());
            }
        }

        /// <summary>
        /// Overwrites Un with flag unconditionally. checkUnlimitedCertification treats only the
        /// exact value "C" as unlimited, so any other value, including the default "CN", leaves the
        /// trial checks active.
        /// </summary>
        public void updateUnlimitedCertification(string flag)
        {
            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey agent;

                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", true);
                agent = software.OpenSubKey("Agent", true);
                if (agent == null)
                {
                    agent = software.CreateSubKey("Agent");
                }

                string cert = (string)agent.GetValue("Un");
                agent.SetValue("Un", flag);

                agent.Close();
                software.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("writeTimeExpiredKey :" + e.ToString());
            }

        }

        /// <summary>
        /// Returns 0 when the unlimited flag is set or the stored record passes isValid. Returns 1
        /// when the stored Version sorts after "Ver. 1.0.18" and the trial window still holds, 2
        /// when the window has ended, and 3 when the Var key was absent and first-run times were
        /// just written.
        /// </summary>
        public int checkValidDate()
        {
            int result = 0;
            // checkUnlimitedCertification returns 0 only for Un equal to "C"; in that case every
            // trial check is skipped and 0 is returned.
            if (checkUnlimitedCertification() != 0)
            {
                TimeCertification time_cert = readDateFromFile();

                // With no Var key, the Agent timestamps decide the result. If they exist and the
                // window has ended, the result is 2; otherwise setExpirationDate writes both keys
                // with the current time as both setup and current time.
                if (time_cert == null)
                {
                    result = 3;
                    bool exist = existTimeExpiredKey();
                    if (exist)
                    {
                        bool time_expired = checkTimeExpired();
                        if (time_expired == false)
                        {
                            result = 2;
                        }
                    }

                    if (result != 2)
                    {
                        //first visit
                        setExpirationDate();
                    }
                }
                else
                {
                    // Only a result of 0 moves the stored current time forward through
                    // updateResumeDate.
                    result = isValid(time_cert);
                    if (result == 0)
                    {
                        //Update Resume Date
                        updateResumeDate();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads Un through read-only opens and returns 0 only when it equals "C", or 2 when either
        /// key is missing or Un holds another value. This method has no try block, so registry
        /// exceptions reach the caller.
        /// </summary>
        public int checkUnlimitedCertification()
        {
            int result = 2;
            Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey agent;

            Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", false);
            if (software != null)
            {
                agent = software.OpenSubKey("Agent", false);
                if (agent != null)
                {
                    string cert = (string)agent.GetValue("Un");
                    if (cert.Equals("C"))
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when Stk and Ctk both exist, Ftk is not 1, and the whole days since
        /// Stk fall between 0 and 30. Success writes Ftk as "0" and any failure writes it as "1".
        /// Once Ftk is "1" this method keeps returning false, because registerDefaultCertification
        /// writes Ftk only when it is missing.
        /// </summary>
        public bool checkTimeExpired()
        {
            bool result = false;
            string start_date = null;

            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", false);

                Microsoft.Win32.RegistryKey agent = null;
                if (software != null)
                {
                    // Agent is opened writable so that the Ftk result can be stored below, even
                    // though software was opened read-only.
                    agent = software.OpenSubKey("Agent", true);
                    if (agent != null)
                    {
                        start_date = (string)agent.GetValue("Stk");
                        string curr_date = (string)agent.GetValue("Ctk");
                        string time_expired = (string)agent.GetValue("Ftk");

                        if (start_date != null && curr_date != null)
                        {
                            result = true;
                        }

                        // Convert.ToInt64 turns a missing Ftk (null) into 0, so only a stored "1"
                        // marks the trial as already over.
                        if (Convert.ToInt64(time_expired) == 1)
                        {
                            //already expired
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }

                if (result)
                {
                    long in_date = Convert.ToInt64(start_date);
                    long now_date = Utils.CurrentTimeMillis();
                    // 86400000 is the number of milliseconds in a day, and the integer division
                    // truncates. So 30.9 days gives 30 and still passes, while 31 days fails. A
                    // start time in the future gives a negative difference and also fails.
                    int diff_date = (int)((now_date - in_date) / 86400000);
                    if (diff_date > 30 || diff_date < 0)
                    {
                        result = false;
                    }
                    else
                    {
                        agent.SetValue("Ftk", "0");
                    }
                }

                // If the Agent key or Software\Microsoft is missing, agent is still null here, so
                // the write throws and is caught. The method then returns false without storing
                // anything.
                if (!result)
                {
                    //already expired
                    agent.SetValue("Ftk", "1");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("existTimeExpiredKey :" + e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reports only whether both Stk and Ctk exist under the Agent key; their values and Ftk
        /// are not checked.
        /// </summary>
        public bool existTimeExpiredKey()
        {
            bool result = false;

            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", false);

                if (software != null)
                {
                    Microsoft.Win32.RegistryKey agent = software.OpenSubKey("Agent", false);

                    if (agent != null)
                    {
                        string start_date = (string)agent.GetValue("Stk");
                        string curr_date = (string)agent.GetValue("Ctk");

                        if (start_date != null && curr_date != null)
                        {
                            result = true;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("existTimeExpiredKey :" + e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Stamps a new trial start: the same millisecond count becomes Sd and Cd under Var (with
        /// version "Ver. 1.0.18") and Stk and Ctk under Agent. Writing Var also resets Var's own
        /// Ftk to "0".
        /// </summary>
        public void setExpirationDate()
        {
            string curr_time = Utils.CurrentTimeMillis().ToString();
            writeDateToFile(curr_time + "=" + curr_time, "Ver. 1.0.18");
            writeTimeExpiredKey(curr_time + "=" + curr_time);
        }

        /// <summary>
        /// Keeps the stored setup time, replaces the current time with now, and then moves Agent's
        /// Ctk forward too. If readDateFromFile returns null, the dereference throws inside the try
        /// and nothing is written.
        /// </summary>
        public void updateResumeDate()
        {
            TimeCertification time_cert = readDateFromFile();

            try
            {
                long curr_time = Utils.CurrentTimeMillis();
                writeDateToFile(time_cert.SetupDate + "=" + Convert.ToInt64(curr_time), "Ver. 1.0.18");
                updateTimeExpired();
            }
            catch (Exception e)
            {
                Console.WriteLine("updateResumeDate :" + e.ToString());
            }
        }

        /// <summary>
        /// writeTimeExpiredKey catches its own registry errors, so this try covers only getting the
        /// time and calling it.
        /// </summary>
        public void updateTimeExpired()
        {
            try
            {
                long curr_time = Utils.CurrentTimeMillis();
                writeTimeExpiredKey(Convert.ToInt64(curr_time));
            }
            catch (Exception e)
            {
                Console.WriteLine("updateResumeDate :" + e.ToString());
            }
        }

        /// <summary>
        /// Compares the stored Version with "Ver. 1.0.18" as strings, not as numbers; for example
        /// "Ver. 1.0.9" sorts after it because '9' follows '1'. An older version gets a fresh Var
        /// record and returns 0 at once, without the expiry check. A newer one sets 1 but still
        /// runs the expiry check, and an equal one stays at 0.
        /// </summary>
        public int isValid(TimeCertification tcf)
        {
            int result = 0;
            string start_date = tcf.SetupDate;
            string prev_version = tcf.Version;

            long curr_time = 0;

            try
            {
                if (prev_version.CompareTo("Ver. 1.0.18") > 0)
                {
                    result = 1;
                }
                else if (prev_version.CompareTo("Ver. 1.0.18") < 0)
                {
                    curr_time = Utils.CurrentTimeMillis();
                    writeDateToFile(curr_time + "=" + curr_time, "Ver. 1.0.18");
                    return 0;
                }
            }
            catch (Exception e)
            {
                // A null Version throws on CompareTo and lands here; the expiry check below still
                // runs with result 0.
                Console.WriteLine("isValid :" + e.ToString());
            }

            // An ended window overrides 1 with 2; a window that still holds advances Agent's Ctk
            // to now.
            bool time_expired = checkTimeExpired();
            if (!time_expired)
            {
                result = 2;
            }
            else
            {
                writeTimeExpiredKey(Utils.CurrentTimeMillis());
            }
            return result;
        }

        /// <summary>
        /// strDate must hold "setup=current"; for example "100=250" stores Sd "100" and Cd "250". A
        /// string without "=" leaves a single element and the second index throws. A missing
        /// Software\Privinix key also throws, because OpenSubKey returns null for it. Either way
        /// only a console line results. Each call also sets Var's Ftk to "0".
        /// </summary>
        public void writeDateToFile(string strDate, string version)
        {
            try
            {
                string[] arr_time = Regex.Split(strDate, "=");
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Privinix", true);
                Microsoft.Win32.RegistryKey var;

                var = software.OpenSubKey("Var", true);
                if (var == null)
                {
                    var = software.CreateSubKey("Var");
                }
                var.SetValue("Sd", arr_time[0]);
                var.SetValue("Cd", arr_time[1]);
                var.SetValue("Version", version);
                var.SetValue("Ftk", "0");
                var.Close();
                software.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("writeDateToFile :" + e.ToString());
            }
        }

        /// <summary>
        /// Uses the same "setup=current" format as writeDateToFile and stores the parts as Stk and
        /// Ctk under Agent. In this class only this method writes Stk, so it alone sets the start
        /// of the 30-day window.
        /// </summary>
        private void writeTimeExpiredKey(string strDate)
        {
            try
            {
                string[] arr_time = Regex.Split(strDate, "=");
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", true);
                Microsoft.Win32.RegistryKey agent;

                agent = software.OpenSubKey("Agent", true);
                if (agent == null)
                {
                    agent = software.CreateSubKey("Agent");
                }

                agent.SetValue("Stk", arr_time[0]);
                agent.SetValue("Ctk", arr_time[1]);
                agent.Close();
                software.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("writeTimeExpiredKey :" + e.ToString());
            }
        }

        /// <summary>
        /// Advances Ctk only, passing the long to SetValue directly, and leaves Stk and therefore
        /// the trial start unchanged.
        /// </summary>
        private void writeTimeExpiredKey(long curDate)
        {
            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Microsoft\", true);
                Microsoft.Win32.RegistryKey agent;

                agent = software.OpenSubKey("Agent", true);
                if (agent == null)
                {
                    agent = software.CreateSubKey("Agent");
                }
                agent.SetValue("Ctk", curDate);
                agent.Close();
                software.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("writeTimeExpiredKey :" + e.ToString());
            }
        }

        /// <summary>
        /// Returns null when the Var key is absent, or when Software\Privinix cannot be opened (the
        /// exception is caught). Otherwise the returned TimeCertification may still have individual
        /// null fields if a value is missing. checkValidDate treats null as no record yet.
        /// </summary>
        public TimeCertification readDateFromFile()
        {
            TimeCertification time_cert = null;
            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey software = hkcu.OpenSubKey(@"Software\Privinix");
                Microsoft.Win32.RegistryKey var = software.OpenSubKey("Var");
                if (var != null)
                {
                    time_cert = new TimeCertification();
                    time_cert.SetupDate = (string)var.GetValue("Sd");
                    time_cert.CurDate = (string)var.GetValue("Cd");
                    time_cert.Version = (string)var.GetValue("Version");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("readDateFromFile :" + e.ToString());
            }
            return time_cert;
        }
    }
}
