/*
 * Collects identifying details of the current machine and packs them into a one-row table for
 * reporting. The constructor captures the caller-supplied user ID and worker, the Windows account
 * name and the first MAC address once. GetDataSet refreshes the host name, first LAN address and
 * public address on every call, then copies every field into a row of the table built by
 * GetDefaultTable. Hardware fields stay empty unless a caller sets them.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using System.Net;
using System.IO;
using System.Data;
using Rallelix.Framework.Device;

namespace Rallelix.COIN.Monitor {
    public class PC {
        public string UserID { get; set; }
        public string Worker { get; set; }
        public string HostName { get; set; }
        public string LanIP { get; set; }
        public string Mac { get; set; }
        public string WanIP { get; set; }
        public string WinUserName { get; set; }

        public string Mainboard { get; set; }
        public string CPU { get; set; }
        public string RAM { get; set; }
        public string SSD { get; set; }
        public string WanIPUrl { get; set; } = "http://vpn.ipservice.example/ip.php";

        public PC(string UserID, string Worker) {
            this.UserID = UserID;
            this.Worker = Worker;
            this.WinUserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            this.Mac = Network.GetMacAddress()[0];
            if (this.WinUserName.Contains("\\")) {
                this.WinUserName = this.WinUserName.Split(new char[] { '\\' })[1];
            }
            // Hardware values start as empty strings, so a report built before anyone sets them
            // carries empty text in those columns.
            this.Mainboard = "";
            this.CPU = "";
            this.RAM = "";
            this.SSD = "";
        }

        public DataSet GetDataSet() {
            this.HostName = Network.GetHostName();
            this.LanIP = Network.GetIPAddress()[0];
            // The public address lookup is tried twice; if the second attempt also fails, the
            // exception reaches the caller and no DataSet is built.
            try {
                WanIP = GetWanIP();
            }
            catch {
                try {
                    WanIP = GetWanIP();
                }
                catch (Exception e) {
                    throw e;
                }
            }
            DataSet dst = new DataSet();
            DataTable dt = GetDefaultTable();
            dst.Tables.Add(dt);
            // Each column name below must match one added in GetDefaultTable, or the assignment
            // throws.
            DataRow dr = dt.NewRow();
            dr["UserID"] = this.UserID;
            dr["Worker"] = this.Worker;
            dr["HostName"] = this.HostName;
            dr["LanIP"] = this.LanIP;
            dr["Mac"] = this.Mac;
            dr["WanIP"] = this.WanIP;
            dr["WinUserName"] = this.WinUserName;
            dr["Mainboard"] = this.Mainboard;
            dr["CPU"] = this.CPU;
            dr["RAM"] = this.RAM;
            dr["SSD"] = this.SSD;
            dt.Rows.Add(dr);
            return dst;
        }

        /// <summary>
        /// Defines eleven string columns, one per reported property, which GetDataSet fills by
        /// name.
        /// </summary>
        public DataTable GetDefaultTable() {
            DataTable dt = new DataTable();
            dt.Columns.Add("UserID", typeof(string));
            dt.Columns.Add("Worker", typeof(string));
            dt.Columns.Add("HostName", typeof(string));
            dt.Columns.Add("LanIP", typeof(string));
            dt.Columns.Add("Mac", typeof(string));
            dt.Columns.Add("WanIP", typeof(string));
            dt.Columns.Add("WinUserName", typeof(string));
            dt.Columns.Add("Mainboard", typeof(string));
            dt.Columns.Add("CPU", typeof(string));
            dt.Columns.Add("RAM", typeof(string));
            dt.Columns.Add("SSD", typeof(string));
            return dt;
        }

        public String GetWanIP() {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(WanIPUrl);
            // A null proxy sends the request directly rather than through the system proxy.
            httpWebRequest.Proxy = null;
            using (WebResponse response = httpWebRequest.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("euc-kr"))) {
                // The whole body is returned as decoded, untrimmed, so any whitespace the service
                // sends becomes part of WanIP.
                return reader.ReadToEnd();
            }
        }
    }
}
