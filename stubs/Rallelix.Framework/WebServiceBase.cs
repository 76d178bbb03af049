using System;
using System.Data;
using System.IO;

// Stand-in for the maker's client of the gateway web service, which can't be had. It does the
// gateway's work itself on a folder of this machine, the one that _VitualPath names.
namespace Rallelix.Framework.Library
{
    public class WebServiceBase
    {
        public string _VitualPath;

        /// <summary>
        /// Returns { ok, size or word, bytes, last-write time } of the gateway's copy of _FilePath:
        /// "FileNotExists" when it has none, "LastVersion" when the caller's copy is not older.
        /// </summary>
        public object[] AssemblyDownload(string _VirtualPath, string _FilePath, DateTime _ClientTime)
        {
            string _GatewayFile = _VirtualPath + _FilePath;
            try
            {
                if (!File.Exists(_GatewayFile))
                    return new object[] { true, "FileNotExists", new byte[0], DateTime.MinValue };
                DateTime _Time = File.GetLastWriteTime(_GatewayFile);
                if (_ClientTime >= _Time)
                    return new object[] { true, "LastVersion", new byte[0], _Time };
                byte[] _Bytes = File.ReadAllBytes(_GatewayFile);
                return new object[] { true, _Bytes.Length.ToString(), _Bytes, _Time };
            }
            catch (Exception e)
            {
                return new object[] { false, e.Message, new byte[0], DateTime.MinValue };
            }
        }

        /// <summary>
        /// True when every file of the gateway folder is in _dtFiles and not older there.
        /// </summary>
        public bool UpdateCheck(string _VirtualPath, DataTable _dtFiles)
        {
            foreach (string _File in Directory.GetFiles(_VirtualPath))
            {
                string _Name = Path.GetFileName(_File);
                DateTime _Time = File.GetLastWriteTime(_File);
                bool _Current = false;
                foreach (DataRow dr in _dtFiles.Rows)
                {
                    if ((string)dr["FileName"] == _Name && (DateTime)dr["Version"] >= _Time)
                        _Current = true;
                }
                if (!_Current) return false;
            }
            return true;
        }
    }
}
