using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;
using ZallaRia.Properties;

namespace ZallaRia.common
{
    public class NetworkManager
    {
        /// <summary>
        /// Created lazily by getInstance; the public constructor still allows separate instances.
        /// </summary>
        private static NetworkManager networkManager;

        private string mMyIp = string.Empty;
        /// <summary>
        /// Holds an adapter name, or Resources.label_no_network when nothing is selected; every
        /// method tests for no selection by comparing with that label.
        /// </summary>
        String mSelectName = Resources.label_no_network;
        /// <summary>
        /// Maps adapter name to IPv4 address string, one entry per adapter, keeping the first IPv4
        /// address the scan saw for it.
        /// </summary>
        Dictionary<string, string> mWirelessMap = new Dictionary<string, string>();
        Dictionary<string, string> mEthernetMap = new Dictionary<string, string>();
        private List<string> mHistoryList = new List<string>();

        public NetworkManager()
        {
        }
        public String SelectName
        {
            get
            {
                return mSelectName;
            }
            set
            {
                mSelectName = value;
            }
        }
        public string MyIp
        {
            get
            {
                return mMyIp;
            }
            set
            {
                mMyIp = value;
            }
        }
        public static NetworkManager getInstance()
        {
            if (networkManager == null)
            {
                networkManager = new NetworkManager();
                return networkManager;
            }
            else
            {
                return networkManager;
            }
        }
        public string getMyIp()
        {
            string myIp = "127.0.0.1";
            System.Collections.IDictionaryEnumerator myEnumerator;

            // A selected adapter that is gone counts as no selection, so the first one found is
            // taken.
            if (!mWirelessMap.ContainsKey(mSelectName) && !mEthernetMap.ContainsKey(mSelectName))
            {
                mSelectName = Resources.label_no_network;
            }

            myEnumerator = mWirelessMap.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                string ip = (string)myEnumerator.Value;
                if (mSelectName.Equals(Resources.label_no_network))
                {
                    mSelectName = (string)myEnumerator.Key;
                    myIp = ip;
                    break;
                }
                else if (mSelectName.Equals((string)myEnumerator.Key))
                {
                    myIp = ip;
                    break;
                }
            }

            // The loopback value still being here means the wireless pass found no match, so the
            // selection, or the lack of one, is looked up among Ethernet adapters.
            if (myIp.Equals("127.0.0.1"))
            {
                myEnumerator = mEthernetMap.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    string ip = (string)myEnumerator.Value;
                    if (mSelectName.Equals(Resources.label_no_network))
                    {
                        mSelectName = (string)myEnumerator.Key;
                        myIp = ip;
                        break;
                    }
                    else if (mSelectName.Equals((string)myEnumerator.Key))
                    {
                        myIp = ip;
                        break;
                    }
                }
            }
            return myIp;
        }
        /// <summary>
        /// Returns every known adapter name, wireless first and then Ethernet, each group in
        /// dictionary enumeration order; the array is empty when no adapter is known.
        /// </summary>
        public string[] getNetworks()
        {
            List<String> networks = new List<string>();
            System.Collections.IDictionaryEnumerator myEnumerator;
            myEnumerator = mWirelessMap.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                string name = (string)myEnumerator.Key;
                networks.Add(name);
            }

            myEnumerator = mEthernetMap.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                string name = (string)myEnumerator.Key;
                networks.Add(name);
            }

            return networks.ToArray();
        }
        /// <summary>
        /// Clears only mHistoryList; the maps, the selection and MyIp are kept.
        /// </summary>
        public void Init()
        {
            mHistoryList.Clear();
        }
        /// <summary>
        /// Scans the adapters into temporary maps and reconciles them with the stored maps by
        /// comparing counts. Returns true when the selection or its address changed. Here wireless
        /// adapters are collected whatever their OperationalStatus, while Ethernet adapters must be
        /// up; searchNetwork requires both kinds to be up.
        /// </summary>
        public bool isNetworkStateChanged()
        {
            bool mIsRefresh = false;

            bool reset = false;
            string str = string.Empty;
            string str1 = string.Empty;
            string str2 = string.Empty;
            Dictionary<string, string> temp_WirelessMap = new Dictionary<string, string>();
            Dictionary<string, string> temp_EthernetMap = new Dictionary<string, string>();

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nics)
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // A second IPv4 address on the same adapter makes Add throw
                            // ArgumentException, which is swallowed, so the first address is kept.
                            try
                            {
                                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                                {
                                    temp_WirelessMap.Add(ni.Name, ip.Address.ToString());
                                }
                                else if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                                    (ni.OperationalStatus).ToString().StartsWith("Up"))
                                {
                                    temp_EthernetMap.Add(ni.Name, ip.Address.ToString());
                                }
                            }
                            catch (ArgumentException ae)
                            {
                            }
                        }
                    }
                }
            }

            // With no adapters at all, the stored maps are emptied and the no-network state
            // applied. True is returned only if that state was not already set.
            if (temp_WirelessMap.Count == 0 && temp_EthernetMap.Count == 0)
            {
                mWirelessMap.Clear();
                mEthernetMap.Clear();
                if (MyIp.Equals("127.0.0.1") && SelectName.Equals(Resources.label_no_network))
                {
                    //already no network
                    mIsRefresh = false;

                }
                else
                {
                    SelectName = Resources.label_no_network;
                    MyIp = "127.0.0.1";
                    mIsRefresh = true;
                }
                return mIsRefresh;
            }

            List<String> removeKeyList = new List<String>();

            // Exactly one branch below runs. A smaller count in either map is handled first.
            // Growth is considered only when neither map shrank, and wireless growth takes
            // precedence, so the Ethernet map stays unchanged until a later call.
            if (temp_WirelessMap.Count < mWirelessMap.Count || temp_EthernetMap.Count < mEthernetMap.Count)
            {
                //deleted to adapter
                bool deleted = false;
                // Stored keys missing from the snapshot are removed, and if one of them is the
                // selected adapter a replacement is chosen below. This branch only removes keys;
                // it neither adds new adapters nor updates addresses from the snapshot.
                if (temp_WirelessMap.Count < mWirelessMap.Count)
                {
                    System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)mWirelessMap.GetEnumerator();
                    string key = string.Empty;
                    while (myEnumerator.MoveNext())
                    {
                        key = (string)myEnumerator.Key;
                        if (!temp_WirelessMap.ContainsKey(key))
                        {
                            removeKeyList.Add(key);
                        }
                    }
                    foreach (string removeKey in removeKeyList)
                    {
                        if (removeKey.Equals(SelectName))
                        {
                            deleted = true;
                        }
                        mWirelessMap.Remove(removeKey);
                    }

                }

                if (temp_EthernetMap.Count < mEthernetMap.Count)
                {
                    System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)mEthernetMap.GetEnumerator();
                    string key = string.Empty;
                    while (myEnumerator.MoveNext())
                    {
                        key = (string)myEnumerator.Key;
                        if (!temp_EthernetMap.ContainsKey(key))
                        {
                            removeKeyList.Add(key);
                        }
                    }
                    // removeKeyList still holds the wireless keys from the pass above. Removing
                    // them from the Ethernet map has no effect when they are absent, and a
                    // selected wireless name found again here only sets deleted a second time.
                    foreach (string removeKey in removeKeyList)
                    {
                        if (removeKey.Equals(SelectName))
                        {
                            deleted = true;
                        }
                        mEthernetMap.Remove(removeKey);
                    }
                }


                // The replacement is the first remaining wireless adapter, or else the first
                // Ethernet one. When none remains, the no-network state is set but mIsRefresh
                // stays false.
                if (deleted)
                {
                    string ip = string.Empty;
                    string name = string.Empty;
                    System.Collections.IDictionaryEnumerator myEnumerator;

                    myEnumerator = mWirelessMap.GetEnumerator();
                    String str4 = string.Empty;
                    while (myEnumerator.MoveNext())
                    {
                        name = (string)myEnumerator.Key;
                        ip = mWirelessMap[name];
                        break;
                    }
                    if (name.Equals(string.Empty))
                    {
                        myEnumerator = mEthernetMap.GetEnumerator();
                        while (myEnumerator.MoveNext())
                        {
                            name = (string)myEnumerator.Key;
                            ip = mEthernetMap[name];
                            break;
                        }
                    }

                    if (name.Equals(string.Empty))
                    {
                        SelectName = Resources.label_no_network;
                        MyIp = "127.0.0.1";
                    }
                    else
                    {
                        SelectName = name;
                        MyIp = ip;
                        mIsRefresh = true;
                    }
                }
            }
            else if (temp_WirelessMap.Count > mWirelessMap.Count)
            {
                // new adapter
                System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)temp_WirelessMap.GetEnumerator();
                // A new adapter becomes the selection only when nothing is selected. With a
                // selection in place, the map is still updated but false is returned, so the
                // current choice is kept.
                while (myEnumerator.MoveNext())
                {
                    str = (string)myEnumerator.Key;
                    if (!mWirelessMap.ContainsKey(str) && SelectName.Equals(Resources.label_no_network))
                    {
                        SelectName = str;
                        MyIp = temp_WirelessMap[str];
                        mIsRefresh = true;
                        break;
                    }
                }
                // Existing wireless entries take their new addresses here without a change being
                // reported.
                mWirelessMap.Clear();
                mWirelessMap = new Dictionary<string, string>(temp_WirelessMap);
            }
            else if (temp_EthernetMap.Count > mEthernetMap.Count)
            {
                // ethernet adapter
                System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)temp_EthernetMap.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    str = (string)myEnumerator.Key;
                    if (!mEthernetMap.ContainsKey(str) && SelectName.Equals(Resources.label_no_network))
                    {
                        SelectName = str;
                        MyIp = temp_EthernetMap[str];
                        mIsRefresh = true;
                        break;
                    }
                }
                mEthernetMap.Clear();
                mEthernetMap = new Dictionary<string, string>(temp_EthernetMap);
            }
            else
            {
                // 1. wireless
                if (temp_WirelessMap.Count == mWirelessMap.Count)
                {
                    // Both counts equal the stored ones here, so these checks always pass. As for
                    // wired adapters, a change is reported only when the selected adapter's
                    // address differs from the stored one.
                    System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)temp_WirelessMap.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        str = (string)myEnumerator.Key;
                        if (mWirelessMap.ContainsKey(str))
                        {
                            str2 = mWirelessMap[str];
                            if (SelectName.Equals(str) && !temp_WirelessMap[str].Equals(str2))
                            {
                                SelectName = str;
                                MyIp = temp_WirelessMap[str];
                                mIsRefresh = true;
                                break;
                            }
                        }
                    }
                    mWirelessMap.Clear();
                    mWirelessMap = new Dictionary<string, string>(temp_WirelessMap);
                }

                // 2. ethernet
                if (temp_EthernetMap.Count == mEthernetMap.Count)
                {
                    System.Collections.IDictionaryEnumerator myEnumerator = (System.Collections.IDictionaryEnumerator)temp_EthernetMap.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        str = (string)myEnumerator.Key;
                        if (mEthernetMap.ContainsKey(str))
                        {
                            str1 = mEthernetMap[str];
                            if (!temp_EthernetMap[str].Equals(str1))
                            {
                                if (SelectName.Equals(str))
                                {
                                    SelectName = str;
                                    MyIp = temp_EthernetMap[str];
                                    mIsRefresh = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Both maps are replaced by the snapshot whether or not a change was reported,
                    // so the next call compares against this scan.
                    mEthernetMap.Clear();
                    mEthernetMap = new Dictionary<string, string>(temp_EthernetMap);
                }
            }
            return mIsRefresh;
        }

        /// <summary>
        /// Rebuilds both maps from a fresh scan, keeping only adapters whose OperationalStatus name
        /// starts with "Up" and only the first IPv4 address of each. Returns true when at least one
        /// adapter was found.
        /// </summary>
        public bool searchNetwork()
        {
            bool result = false;
            string key = string.Empty;
            string value = string.Empty;

            mWirelessMap.Clear();
            mEthernetMap.Clear();

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nics)
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 &&
                                (ni.OperationalStatus).ToString().StartsWith("Up"))
                            {
                                ip.Address.ToString();
                                if (!mWirelessMap.ContainsKey(ni.Name))
                                {
                                    mWirelessMap.Add(ni.Name, ip.Address.ToString());
                                }
                            }
                            else if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                                (ni.OperationalStatus).ToString().StartsWith("Up"))
                            {
                                ip.Address.ToString();
                                if (!mEthernetMap.ContainsKey(ni.Name))
                                {
                                    mEthernetMap.Add(ni.Name, ip.Address.ToString());
                                }
                            }
                        }
                    }
                }
            }

            // With any adapter found, getMyIp picks or keeps the selection. With none, the
            // no-network state is set: no selection and the loopback address.
            if (mWirelessMap.Count > 0 || mEthernetMap.Count > 0)
            {
                mMyIp = getMyIp();
                result = true;
            }
            else
            {
                SelectName = Resources.label_no_network;
                MyIp = "127.0.0.1";
            }

            return result;
        }
    }
}
