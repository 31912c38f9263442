/*
 * Lists serial ports and pairs those backed by devices matching a vendor ID pattern with their
 * friendly names, using the Windows device enumeration tree in the registry. Results are limited
 * to the ports that SerialPort currently reports.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// シリアルポート検出クラス
    /// </summary>
    internal class SerialPortSearcher
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.SerialPortSearcher;

        public SerialPortSearcher()
        {
        }

        public static string[] GetPortList()
        {
            return (SerialPort.GetPortNames());
        }

        /// <summary>
        /// ElnoNoが扱っているシリアルポートを取得する
        /// </summary>
        /// <returns>シリアルポートの情報</returns>
        public static Tuple<string, string>[] GetElnoNoSerialPorts()
        {
            var portnames = GetPortList();

            List<Tuple<string, string>> result = new List<Tuple<string, string>>();

            try
            {
                // The dot between VID and PID matches any character, and the second pattern
                // rejects names that contain MI_02 anywhere.
                Regex ElnoNoVid = new Regex(@"^VID_1AA2.PID_[0-9A-F]{4}", RegexOptions.IgnoreCase);//vidが1AA2,pidが4桁をチェック
                Regex not02Regex = new Regex(@"^(?!.*MI_02).*$", RegexOptions.IgnoreCase);//MI_02否定

                // The walk goes from Enum to each enumerator, then to matching device IDs, then to
                // their instance keys. For each instance it reads FriendlyName, which is empty
                // when absent, and PortName under Device Parameters.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");

                foreach (string deviceDescriptionName in rk.GetSubKeyNames())
                {
                    RegistryKey rk2 = rk.OpenSubKey(deviceDescriptionName);

                    foreach (string reaction_Name in rk2.GetSubKeyNames())
                    {
                        //VIDが一致し、MI_02を含まなければ対象
                        if (ElnoNoVid.Match(reaction_Name).Success && not02Regex.Match(reaction_Name).Success)
                        {
                            RegistryKey rk3 = rk2.OpenSubKey(reaction_Name);
                            foreach (string Hardware_Key in rk3.GetSubKeyNames())
                            {
                                RegistryKey rk4 = rk3.OpenSubKey(Hardware_Key);
                                string DeviceProductName = (string)rk4.GetValue("FriendlyName", "");
                                string ComName = (string)rk4.OpenSubKey(@"Device Parameters").GetValue("PortName");

                                // A port can be added more than once if several instance keys name
                                // it.
                                if (portnames.Contains(ComName))//ポート名一致確認
                                {
                                    result.Add(new Tuple<string, string>(ComName, DeviceProductName));
                                }

                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // 取得できた分だけを返す
            }

            // Any exception, such as a missing subkey or denied access, stops the walk and leaves
            // only the ports found before it.
            return result.ToArray();
        }
    }
}
