/*
 * Loads and saves XML configuration as a DataSet, and creates form objects from assemblies,
 * optionally refreshing them from a web service first. In live mode LoadAssembly builds a folder
 * under the startup path, and LoadAssemblyFile has AssemblyDownload fetch a newer copy through
 * GWBase, then reads its bytes, deletes the file and loads the assembly from memory. Otherwise the
 * assembly is loaded straight from the given path. UpdateCheck sends the server a table of local
 * file names and write times. The instance methods that call GWBase need the constructor that
 * supplies it.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Rallelix.Framework.Library;

namespace Rallelix.COIN.Monitor
{
	/// <summary>
	/// UtilBrowser에 대한 요약 설명입니다.
	/// </summary>
	public class UtilBrowser
	{
		/// <summary>
		/// Web service used for downloads and update checks; only the second constructor sets it.
		/// </summary>
		public WebServiceBase	GWBase			= null;

		public UtilBrowser()
		{
		}
		public UtilBrowser(WebServiceBase _GWBase)
		{
			if (_GWBase == null) throw new Exception("GWBase 가 NULL 일수 없습니다.");
			GWBase = _GWBase;
		}
		
		public static DataSet LoadConfigFile(string _BasePath, string _ConfigFile)
		{
			if (SF.IsNullOrEmpty(_BasePath)) throw new Exception("실행경로가 없습니다.");
			if (SF.IsNullOrEmpty(_ConfigFile)) throw new Exception("환경설정 파일명이 없습니다.");

			// The parts are joined with a backslash, so "C:\App" and "Config.xml" give
			// "C:\App\Config.xml".
			string _FilePath	= _BasePath + "\\" + _ConfigFile;
			string _FileName	= Path.GetFileNameWithoutExtension(_FilePath);
			if (!File.Exists(_FilePath)) throw new Exception("환경설정 파일(" + _FileName + ")이 없습니다.\n경로 : " + _FilePath);

			DataSet dsConfig = new DataSet();
			dsConfig.ReadXml(_FilePath);
			
			return dsConfig;
		}
		public static bool SaveConfigFile(string _BasePath, string _ConfigFile, DataSet _dsConfig)
		{
			if (SF.IsNullOrEmpty(_BasePath)) throw new Exception("실행경로가 없습니다.");
			if (SF.IsNullOrEmpty(_ConfigFile)) throw new Exception("환경설정 파일명이 없습니다.");

			string _FilePath	= _BasePath + "\\" + _ConfigFile;
			string _FileName	= Path.GetFileNameWithoutExtension(_FilePath);

			//readonly 속성을 제거
			if (File.Exists(_FilePath)) 
				File.SetAttributes(_FilePath, FileAttributes.Normal);
			try
			{
				// WriteXml replaces the file with the DataSet contents; any failure is rethrown,
				// so true means the write finished.
				_dsConfig.WriteXml(_FilePath);
			}
			catch (Exception e)
			{
				throw e;
			}

			return true;
		}

		public void LoadAssembly(FormType eFormType, bool Live, string ModuleID, string FileName, ref object obj)
		{
			string _FilePath = "";
			try
			{
				switch (eFormType)
				{
					case FormType.FrameForm:
					{
						if (Live)
						{
							// Frame forms always go in a per-module subfolder, while popups use
							// one only when ModuleID is non-empty.
							_FilePath = Application.StartupPath + "\\FormAssembly\\Form\\" + ModuleID + "\\";
							if (!Directory.Exists(_FilePath)) Directory.CreateDirectory(_FilePath);
						}
						// When Live is false, _FilePath stays empty and FileName is used exactly
						// as given.
						LoadAssemblyFile(_FilePath + FileName, ref obj, Live);
						_FilePath = null;
						break;
					}
					case FormType.PopupForm:
					{
						if (Live)
						{
							_FilePath = Application.StartupPath + "\\FormAssembly\\Popup\\";
							if (ModuleID != "")
								_FilePath = _FilePath + ModuleID + "\\";

							if (!Directory.Exists(_FilePath)) Directory.CreateDirectory(_FilePath);
						}
						LoadAssemblyFile(_FilePath + FileName, ref obj, Live);
						_FilePath = null;
						break;
					}
				}
			}
			catch(Exception e) { throw e; }
			finally
			{
				_FilePath = null;
			}
		}

		private void LoadAssemblyFile(string strFilePath, ref object obj, bool _Live)
		{
			FileStream fl = null;
			byte[] b = null;

			try 
			{
				// The startup path is stripped so the server gets a relative path, which
				// AssemblyDownload rejoins; "C:\App\FormAssembly\Popup\X.dll" becomes
				// "\FormAssembly\Popup\X.dll".
				if (_Live) AssemblyDownload(Application.StartupPath, strFilePath.Replace(Application.StartupPath, ""));

				if (!File.Exists(strFilePath)) throw new Exception(strFilePath + "라이브러리 파일이 없습니다.");

				fl = new FileStream(strFilePath, FileMode.Open);
				b = new byte[fl.Length];
				fl.Read(b, 0, b.Length);
				fl.Close();

				// A live assembly is loaded from the byte array, so its file can be deleted first.
				if (_Live) File.Delete(strFilePath);

				Assembly ass;
				if (!_Live) ass = Assembly.LoadFile(strFilePath);
				else ass = Assembly.Load(b);
				string _TypeString = Path.GetFileNameWithoutExtension(strFilePath);

				// The type name is the file name without its extension, matched
				// case-insensitively; "FrmMain.dll" looks for type "FrmMain".
				Type ty = ass.GetType(_TypeString, false, true);
				if (ty == null) throw new Exception("형식을 찾을 수 없습니다.");
				obj = Activator.CreateInstance(ty);

				ty = null;
				ass = null;
			}
			catch(Exception e) { throw e; }
			finally 
			{
				if (fl != null) fl.Dispose();
				if (b != null) b = null;
			}
		}

		public bool AssemblyDownload(string _BasePath, string _FilePath)
		{
			string _CompareFilePath = _FilePath.Replace(_BasePath, "");
			object[] objs = GWBase.AssemblyDownload(GWBase._VitualPath, _FilePath, File.GetLastWriteTime(_BasePath + _FilePath));

			// The reply holds a success flag, a status or error text, the file bytes and the
			// server timestamp.
			bool b				= (bool)objs[0];
			string FileSize		= (string)objs[1];
			byte[] bytes		= (byte[])objs[2];

			if (!b) //다운로드 실패
				throw new Exception(FileSize);
			// These two statuses mean there is nothing to write locally.
			if (FileSize == "FileNotExists" || FileSize == "LastVersion")
				return true;

			if (bytes.Length > 0)
			{
				FileStream fl = new FileStream(_BasePath + _FilePath, FileMode.Create); 
				fl.Write(bytes, 0, bytes.Length);
				fl.Close();
				fl.Dispose();
				
				// The server's timestamp is stamped on the file, so the next request sends that
				// time back.
				DateTime Time = (DateTime)objs[3];
				File.SetLastWriteTime(_BasePath + _FilePath, Time);
			}
			return true;
		}

		/// <summary>
		/// 폴더내 파일들이 최신버젼인지 체크
		/// </summary>
		public bool UpdateCheck(string _BasePath)
		{
			DataTable dt = new DataTable("CurrentFiles");
			dt.Columns.Add("FileName", typeof(string));
			dt.Columns.Add("Version", typeof(DateTime));
			
			// Only files directly in the folder are listed, not those in subfolders.
			string[] _FileArray = Directory.GetFiles(_BasePath);
			foreach(string _FileName in _FileArray)
			{
				DataRow dr = dt.NewRow();
				dt.Rows.Add(dr);
				dr["FileName"]	= Path.GetFileName(_FileName);
				dr["Version"]	= File.GetLastWriteTime(_FileName);
			}

			return GWBase.UpdateCheck(GWBase._VitualPath, dt);
		}
	}
}
