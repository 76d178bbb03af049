/*
 * Holds the GPUs reported for one user and worker, and flattens them into a single-table DataSet
 * with a fixed column layout. GetDefaultTable builds the empty schema, and GetDataSet fills one
 * row per GPU and then pads the table with placeholder rows up to 13. GetDataSet also changes
 * state: it copies each GPU's ICShare into ICShareBefore after writing the row. Because of that,
 * the order and number of calls affect what the next call reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Rallelix.Framework.Device.Hardware;

namespace Rallelix.COIN.Monitor
{

    public class GPULists
    {

        public string UserID { get; set; }
        public string Worker { get; set; }
        /// <summary>
        /// Public field, so callers can change it directly; Add, Insert and Count only delegate to
        /// it.
        /// </summary>
        public List<GPU> List = new List<GPU>();
        public DateTime LastSuccessTime { get; set; }

        public GPULists()
        {
            // Starts the timestamp at construction time in local time, so a new instance reads as
            // just updated.
            LastSuccessTime = DateTime.Now;
        }

        public void Add(GPU gpu)
        {
            List.Add(gpu);
        }

        public void Insert(int index, GPU gpu)
        {
            List.Insert(index, gpu);
        }

        public int Count
        {
            get
            {
                return List.Count;
            }
        }

        /// <summary>
        /// Counts only the GPUs whose IsAvailable is true, so an empty list returns 0.
        /// </summary>
        public int GetAvailableCount()
        {
            int count = 0;

            foreach (GPU tgpu in List)
            {
                if (tgpu.IsAvailable)
                    count++;
            }

            return count;
        }

        public DataSet GetDataSet()
        {
            DataSet ds = new DataSet();

            DataTable dt = GetDefaultTable();
            ds.Tables.Add(dt);

            foreach (GPU tgpu in List)
            {
                DataRow row = dt.NewRow();
                row["UserID"] = UserID;
                row["Worker"] = Worker;
                row["GPUNo"] = tgpu.GPUNo;
                row["Name"] = tgpu.Gpu.Name;
                row["UDID"] = tgpu.UDID;
                row["VenderID"] = tgpu.VenderID;
                row["SubVenderID"] = tgpu.SubVenderID;
                row["DeviceID"] = tgpu.DeviceID;
                row["CardID"] = tgpu.CardID;

                row["Hash"] = tgpu.Hash;
                row["Dual"] = tgpu.Dual;
                row["Share"] = tgpu.Share;
                row["ShareDual"] = tgpu.ShareDual;

                row["ICShareBefore"] = tgpu.ICShareBefore;
                row["ICShare"] = tgpu.ICShare;

                // When Unknown is true, every sensor column is forced to 0, while the identity and
                // share columns are still copied.
                if (tgpu.Unknown == true)
                {
                    row["Volt"] = 0;
                    row["ClockC"] = 0;
                    row["ClockM"] = 0;
                    row["Temp"] = 0;
                    row["Load"] = 0;
                    row["FanRPM"] = 0;
                    row["FanPercent"] = 0;
                    row["CoreVolt"] = 0;
                    row["MemoryVolt"] = 0;
                }
                else
                {
                    // Falls back to 0 when the sensor object or its Value is null, so the typed
                    // column always gets a number instead of a null.
                    row["Volt"] = tgpu.Volt == null ? 0 : tgpu.Volt.Value == null ? 0 : tgpu.Volt.Value;
                    row["ClockC"] = tgpu.ClockC == null ? 0 : tgpu.ClockC.Value == null ? 0 : tgpu.ClockC.Value;
                    row["ClockM"] = tgpu.ClockM == null ? 0 : tgpu.ClockM.Value == null ? 0 : tgpu.ClockM.Value;
                    row["Temp"] = tgpu.Temp == null ? 0 : tgpu.Temp.Value == null ? 0 : tgpu.Temp.Value;
                    row["Load"] = tgpu.Load == null ? 0 : tgpu.Load.Value == null ? 0 : tgpu.Load.Value;
                    row["FanRPM"] = tgpu.FanRPM == null ? 0 : tgpu.FanRPM.Value == null ? 0 : tgpu.FanRPM.Value;
                    row["FanPercent"] = tgpu.FanPercent == null ? 0 : tgpu.FanPercent.Value == null ? 0 : tgpu.FanPercent.Value;
                    row["CoreVolt"] = tgpu.CoreVolt;
                    row["MemoryVolt"] = tgpu.MemoryVolt;
                }

                dt.Rows.Add(row);
                // Runs after the row is written, so this row still shows the previous snapshot in
                // ICShareBefore. On the next call, ICShareBefore equals the ICShare written now,
                // which lets the difference between the two columns show the change between calls.
                tgpu.ICShareBefore = tgpu.ICShare;
            }

            // Pads the table to at least 13 rows, and adds nothing when there are already 13 or
            // more GPUs. For example, with 5 GPUs, 8 rows numbered 5 through 12 are added. The
            // padding rows do not set CoreVolt or MemoryVolt, so those cells stay DBNull.
            for(int i=List.Count; i<13; i++)
            {
                DataRow row = dt.NewRow();
                row["UserID"] = UserID;
                row["Worker"] = Worker;
                row["GPUNo"] = i;
                row["Name"] = "-";
                row["UDID"] = "";
                row["VenderID"] = "";
                row["SubVenderID"] = "";
                row["DeviceID"] = "";
                row["CardID"] = "";

                row["Hash"] = 0;
                row["Dual"] = 0;
                row["Share"] = 0;
                row["ShareDual"] = 0;

                row["ICShareBefore"] = 0;
                row["ICShare"] = 0;

                row["Volt"] = 0;
                row["ClockC"] = 0;
                row["ClockM"] = 0;
                row["Temp"] = 0;
                row["Load"] = 0;
                row["FanRPM"] = 0;
                row["FanPercent"] = 0;

                dt.Rows.Add(row);
            }

            return ds;
        }

        /// <summary>
        /// The column names here must match the names GetDataSet writes, because indexing a DataRow
        /// by a missing name throws. Each value must also convert to the column's type; for
        /// example, Volt is double while the clocks and Temp are int.
        /// </summary>
        public DataTable GetDefaultTable()
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("UserID", typeof(string));
            dt.Columns.Add("Worker", typeof(string));
            dt.Columns.Add("GPUNo", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("UDID", typeof(string));
            dt.Columns.Add("VenderID", typeof(string));
            dt.Columns.Add("SubVenderID", typeof(string));
            dt.Columns.Add("DeviceID", typeof(string));
            dt.Columns.Add("CardID", typeof(string));

            dt.Columns.Add("Hash", typeof(double));
            dt.Columns.Add("Dual", typeof(double));

            dt.Columns.Add("Share", typeof(int));
            dt.Columns.Add("ShareDual", typeof(int));

            dt.Columns.Add("ICShareBefore", typeof(int));
            dt.Columns.Add("ICShare", typeof(int));

            dt.Columns.Add("Volt", typeof(double));
            dt.Columns.Add("ClockC", typeof(int));
            dt.Columns.Add("ClockM", typeof(int));
            dt.Columns.Add("Temp", typeof(int));
            dt.Columns.Add("Load", typeof(int));
            dt.Columns.Add("FanRPM", typeof(int));
            dt.Columns.Add("FanPercent", typeof(int));

            dt.Columns.Add("CoreVolt", typeof(int));
            dt.Columns.Add("MemoryVolt", typeof(int));

            return dt;
        }

    }
}
