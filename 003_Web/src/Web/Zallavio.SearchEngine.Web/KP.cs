using System;
using System.Text;
using Microsoft.AspNetCore.Http;




namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// License helper class
    /// </summary>
    internal class KP
    {

        private string licensedServerName = "";

        ///// <summary>
        ///// Licensed Server Name
        ///// </summary>
        internal string LSN
        {
            get { return licensedServerName; }
        }

        private string[] licensedIPs;

        ///// <summary>
        ///// Licensed Server IPs
        ///// </summary>
        internal string[] LIPS
        {
            get { return licensedIPs; }
        }


        private string rk(string k)
        {

            try
            {
                c = P_B;
                int cs = short.Parse(k.Substring(k.Length - 1, 1));
                byte[] kb_A = new byte[(k.Length - 1) / 2];
                char[] ka_A = new char[kb_A.Length];
                int sum = 0;
                for (int countA = 0; countA < kb_A.Length; countA++)
                {
                    kb_A[countA] = (byte)int.Parse(k.Substring(countA * 2, 2), System.Globalization.NumberStyles.HexNumber);
                    sum += kb_A[countA];
                    kb_A[countA] = invtransform(kb_A[countA]);
                }
                if (sum % 10 != cs) return null;

                System.Text.Encoding.ASCII.GetDecoder().GetChars(kb_A,0,kb_A.Length,ka_A,0);
                return new string(ka_A);
            }
            catch (Exception)
            {
                return null;
            }

        }

        ///// <summary>
        ///// Check if a key is a valid license for this server/ip address?
        ///// </summary>
        ///// <param name="k">the license key</param>
        ///// <param name="request">the current HttpRequest</param>
        ///// <returns>Valid for this IP/Server</returns>
        internal bool cLic(HttpRequest request, string k)
        {
            string serverIP = request.Headers["LOCAL_ADDR"];
            string serverName = request.Headers["SERVER_NAME"];
            string remoteAddr = request.Headers["REMOTE_ADDR"];
            return cLic(serverName, serverIP, k, remoteAddr);
        }

        ///// <summary>
        ///// Check if a key is a valid license for server/ip provided
        ///// </summary>
        ///// <param name="serverName">The server name to check the license for</param>
        ///// <param name="serverIP">The server IP to check the license for</param>
        ///// <param name="k">the license key</param>
        ///// <param name="remoteAddr">remote Address</param>
        ///// <returns>Valid for this IP/Server</returns>
        internal bool cLic(string serverName, string serverIP, string k, string remoteAddr)
        {
            bool allowDevModeFreePass = true;
            return cLic(serverName, serverIP, allowDevModeFreePass, k,remoteAddr);
        }

        ///// <summary>
        ///// Check if a key is a valid license for server/ip provided
        ///// </summary>
        ///// <param name="serverName">The server name to check the license for</param>
        ///// <param name="serverIP">The server IP to check the license for</param>
        ///// <param name="allowDevModeFreePass">Whether allow a special Free pass if the site being developed locally in dev mode, where wildcards are not supported</param>
        ///// <param name="k">the license key</param>
        ///// <param name="remoteAddr">remote Address</param>
        ///// <returns>Valid for this IP/Server</returns>
        internal bool cLic(string serverName, string serverIP , bool allowDevModeFreePass , string k, string remoteAddr)
        {
            bool valid = false;

            string[] v = GetV(k);
            if (v != null)
            {
                licensedServerName = v[0];
                licensedIPs        = v[1].Split(new char[]{','});
            }

            if (licensedServerName == "KEYOTITLTDTRIAL")
            {
                try
                {
                    string[] split_A = licensedIPs[0].Split(new char[] { '-' });
                    DateTime expires_DT = new DateTime(int.Parse(split_A[3]), int.Parse(split_A[2]), int.Parse(split_A[1]));
                    licensedServerName = "Evaluation (time limit)";
                    licensedIPs = new string[]{"expires " +expires_DT.ToShortDateString()};

                    if (expires_DT < DateTime.Today) valid = false;
                    else valid = true;
                    
                }
                catch (Exception)
                {
                    valid = false;
                }
            }
            else if (allowDevModeFreePass && ((serverIP.Equals(remoteAddr) || serverName.Equals("localhost") || serverIP.Equals("127.0.0.1")) || serverIP.Equals("::1")))
            {
                //it is local web server 
                licensedServerName = "DEVELOPER(localhost)";
                licensedIPs        = new string[] { "DEVELOPER(127.0.0.1)" };
                valid = true;
            }
            else
            {
                if (v != null)
                {   
                    //License is correct

                    if (licensedServerName.Equals("zhiunlimited9834") && licensedIPs[0].Equals("321.123.321.123"))
                    {
                        valid = true;
                        licensedServerName = "Unlimited";
                        licensedIPs[0] = "Unlimited For";
                    }
                    bool startWild = licensedServerName.StartsWith("*") && licensedServerName.Length>1;
                    bool endWild =   licensedServerName.EndsWith  ("*") && licensedServerName.Length>1;
                    if (licensedServerName.ToLower().Equals(serverName.ToLower()) ||
                        licensedServerName.ToLower().Equals("www."+serverName.ToLower()) ||
                        serverName.ToLower().Equals("www." + licensedServerName.ToLower()) ||
                        (startWild && serverName.ToLower().EndsWith(licensedServerName.Substring(1))) ||
                        (endWild && serverName.ToLower().StartsWith(licensedServerName.Substring(0, licensedServerName.Length-1))))
                    {
                        //Server == licensed Server
                        for (int countA = 0; countA < licensedIPs.Length; countA++)
                        {
                            if (licensedIPs[countA].Equals(serverIP) || licensedIPs[countA].Equals("999.999.999.999")) valid = true;
                        }
                    }
                }
            }
            return valid;
        }

        ///// <summary>
        ///// Get the license values out of a license key or returns null if invalid
        ///// </summary>
        ///// <param name="k">the license key</param>
        ///// <returns>the values</returns>
        internal string[] GetV(string k)
        {
            string b = rk(k);
            if (b == null) return null;
            string[] result = b.Split(new char[] { '|' });
            if (result.Length != 2) return null;
            return result;
        }

        private byte transform(byte b)
        {
            c++;
            if (c > 20) c = 0;
            int crp_i = b - 32; crp_i += x + c; crp_i = (crp_i % 95) + 32;
            return (byte)crp_i;
        }

        private byte invtransform(byte b)
        {

            c++;
            if (c > 20) c = 0;
            int e = (int)b;            
            e -= 32; e -= x + c;
            if (e < 0) e = 95 + e;
            e += 32;
            return (byte)e;
        }
        #region Private Members

        private int x = 7;
        private int c = 0;
        internal static int L_B = 7;
        internal static int P_B = 11;
        #endregion
    }
}
