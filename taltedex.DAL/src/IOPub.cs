/*
 * Provides file-system, archive and registry helpers through one IOPub instance: creating,
 * renaming, copying, merging and deleting folders and files, checking template folder layouts,
 * writing text files, and packing or unpacking zip archives. The zip writers all go through
 * getAllFiles, which walks a folder recursively into a Hashtable of full path to last-write time
 * and records the folder's name length in dirnamelength. ZipFileCreate and ZipFileCreate2 then
 * read that field to cut entry names, so the two steps must run in that order on the same
 * instance, and concurrent zip calls on one instance would overwrite each other's value.
 * Extraction and .cpf lookup use Ionic.Zip with the SharpZipLib default code page for entry names,
 * winRAR launches an external WinRAR process located through the registry, and CharConverter maps
 * full-width characters to half-width.
 */
using System;
using System.Collections;
using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
namespace taltedex.DAL
{
	/// <summary>
	/// Instances carry only dirnamelength and ziplevel as state, and both are used only by the zip
	/// writers.
	/// </summary>
	public class IOPub
	{
		public IOPub()
		{

		}
		///<summary>
		///在指定目录创建文件夹
		///</summary>
		///<param name="path">要创建的完整的目录</param>
		///
		public bool CreateDir(string path)
		{
			// Returns true only when path itself did not exist and was created here; an already
			// existing path gives false.
			bool reinfo = false;
			// The parent of path is created first. A path with no "\" or "/" makes LastIndexOfAny
			// return -1, and Substring then throws.
			string mulu = path.Substring(0, path.LastIndexOfAny(new char[] { '\\', '/' }));
			if (!Directory.Exists(mulu))
				Directory.CreateDirectory(mulu);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
				reinfo = true;
			}
			return reinfo;
		}




		///<summary>
		///更新目录
		///</summary>
		///<param name="path">目录</param>
		///<param name="srcName">修改之前的名字</param>
		///<param name="newName">修改之后的名字</param>
		///

		public bool UpdateDir(string path, string srcName, string newName)
		{
			//修改目录名称 由srcName 为newName

			if (Directory.Exists(path + "/" + srcName.Trim()))
			{
				// Any failure of the move is swallowed and reported as false, for example newName
				// already existing or the folder being in use.
				try
				{
					DirectoryInfo dirinfo = new DirectoryInfo(path.Trim() + "/" + srcName.Trim());
					dirinfo.MoveTo(path.Trim() + "/" + newName.Trim());
					return true;
				}
				catch
				{
					return false;
				}
			}
			else
				return false;
		}



		///<summary>
		///更新目录
		///</summary>
		///<param name="srcName">修改之前的名字</param>
		///<param name="newName">修改之后的名字</param>
		///

		public bool UpdateDir(string srcName, string newName)
		{
			//修改目录名称 由srcName 为newName

			if (Directory.Exists(srcName.Trim()))
			{
				// Unlike the three-argument overload, both names are full paths, so MoveTo can
				// also move the folder under a different parent; the exception text goes to the
				// console before false is returned.
				try
				{
					DirectoryInfo dirinfo = new DirectoryInfo(srcName.Trim());
					dirinfo.MoveTo(newName.Trim());
					return true;
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					return false;
				}
			}
			else
				return false;
		}



		/// <summary>
		/// ///强制删除目录及文件
		/// </summary>
		/// <param name="DirectoryPath"></param>
		public void DeleteFolder(string DirectoryPath)
		{
			// Deletes depth-first: files have ReadOnly cleared, each child folder is emptied and
			// removed by the recursive call, and only then is the now-empty DirectoryPath removed.
			// Every failure is swallowed, so a locked file leaves it and all its ancestor folders
			// in place and the caller gets no signal.
			try
			{
				if (DirectoryPath.Trim() == "") return;

				if (Directory.Exists(DirectoryPath) == false) return; ;

				foreach (string d in Directory.GetFileSystemEntries(DirectoryPath))
				{
					if (File.Exists(d))
					{
						FileInfo fi = new FileInfo(d);
						// The attribute test goes through the enum's string form; setting Normal
						// clears ReadOnly together with every other attribute so File.Delete is
						// not refused.
						if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
							fi.Attributes = FileAttributes.Normal;
						try
						{
							File.Delete(d);
						}
						catch { }//直接删除其中的文件  

					}
					else
					{
						try
						{
							DeleteFolder(d);
						}
						catch
						{
						}
					}
				}

				try
				{
					// A non-recursive Directory.Delete fails when anything was left behind by a
					// swallowed error above, and that failure is swallowed as well.
					Directory.Delete(DirectoryPath);//删除已空目录 
				}
				catch
				{
				}
			}
			catch
			{

			}
		}


		/// <summary>
		/// 删除目录下不在保留列表中的文件
		/// </summary>
		/// <param name="DirectoryPath"></param>
		/// <param name="keeplist"></param>

		public void DeleteFolder(string DirectoryPath, ArrayList keeplist)
		{
			// Only files directly inside DirectoryPath are considered; subfolders and their
			// contents are left alone. keeplist is matched with ArrayList.Contains against
			// FileInfo.FullName, an exact case-sensitive comparison, so entries must be full paths
			// in that same form: "C:\data\a.txt" keeps that file, "c:/data/a.txt" does not.
			if (DirectoryPath.Trim() == "") return;

			if (Directory.Exists(DirectoryPath) == false) return; ;

			DirectoryInfo dirInfo = new DirectoryInfo(DirectoryPath);

			FileInfo[] files = dirInfo.GetFiles();

			foreach (FileInfo fi in files)
			{
				if (!keeplist.Contains(fi.FullName))
				{
					try
					{
						// A failure on one file is ignored so the remaining files are still tried.
						fi.Delete();
					}
					catch
					{
					}
				}
			}

		}



		/// <summary>
		/// ///强制删除目录下的子目录及文件
		/// </summary>
		/// <param name="DirectoryPath"></param>
		public void DeleteFolder_File(string DirectoryPath)
		{
			// Empties DirectoryPath but keeps the folder itself. Files directly inside are deleted
			// without per-file catching, so the first failure stops the loop and is rethrown as a
			// plain Exception carrying only the message; subfolders go to DeleteFolder, which
			// swallows its own errors.
			try
			{
				if (DirectoryPath.Trim() == "") return;

				if (Directory.Exists(DirectoryPath) == false) return; ;

				foreach (string d in Directory.GetFileSystemEntries(DirectoryPath))
				{
					if (File.Exists(d))
					{
						FileInfo fi = new FileInfo(d);
						if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
							fi.Attributes = FileAttributes.Normal;

						File.Delete(d);//直接删除其中的文件  

					}
					else
					{
						DeleteFolder(d);
					}
				}


			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}




		/// <summary>
		/// 文件的删除
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool deleteFile(string filePath)
		{
			// True means the file is absent afterwards, not that something was deleted: an empty
			// path or a missing file also gives true. False comes only from an exception,
			// including the NullReferenceException a null path raises at the Equals call.
			try
			{
				if (!filePath.Equals(""))
				{
					if (File.Exists(filePath))
					{
						FileInfo fileInf = new FileInfo(filePath);
						if (fileInf.Attributes.ToString().IndexOf("ReadOnly") != -1)
							fileInf.Attributes = FileAttributes.Normal;
						File.Delete(filePath);
					}
					return true;
				}
				else
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false; ;
			}
		}


		/// <summary>
		/// 文件的创建
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool createFile(string filePath)
		{
			// Leaves an empty file at filePath: an existing file is first removed through
			// deleteFile, which clears ReadOnly, then File.Create makes a zero-length file and
			// Close releases its handle at once. Errors from File.Create reach the caller; an
			// empty path returns true without touching the disk.
			if (!filePath.Equals(""))
			{
				if (File.Exists(filePath))
				{
					deleteFile(filePath);
					File.Create(filePath).Close();
				}
				else
				{
					File.Create(filePath).Close();
				}

				return true;
			}
			else
			{
				return true;
			}
		}


		/// <summary>
		/// 文件的复制
		/// </summary>
		/// <param name="src">文件路径</param>
		/// <param name="obj">文件最终路径</param>
		/// <returns></returns>
		public bool CopyFile(string src, string obj)
		{
			// Deleting the target first through deleteFile clears a ReadOnly destination, which
			// File.Copy with overwrite would refuse; any error from the copy gives false.
			try
			{
				if (File.Exists(obj))
				{
					deleteFile(obj);

				}
				File.Copy(src, obj, true);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 取得目录下文件的文件名
		/// </summary>
		/// <param name="DirName">目录名</param>
		/// <param name="Filter">文件样式</param>
		/// <returns></returns>
		public string[] GetFileNames(string DirName, string Filter)
		{
			// Filter is a wildcard pattern such as "*.png"; only DirName itself is searched, and a
			// missing folder throws DirectoryNotFoundException.
			return Directory.GetFiles(DirName, Filter, SearchOption.TopDirectoryOnly);
		}


		//递归函数

		private void Copy(string DirectoryPath, string DirAddress)
		{
			// Moves, rather than copies, each immediate subfolder of DirectoryPath into
			// DirAddress/<name of DirectoryPath>/, creating that target folder first.
			try
			{
				DirectoryInfo objDir = new DirectoryInfo(DirectoryPath);
				string tmpPath = DirAddress;
				// LastIndexOfAny equals Length - 1 only when the last character is a separator:
				// "D:\out" becomes "D:\out/", while "D:\out\" is left as it is.
				if (tmpPath.LastIndexOfAny(new char[] { '\\', '/' }) != tmpPath.Length - 1) tmpPath += "/";
				tmpPath += objDir.Name + "/";
				if (!Directory.Exists(tmpPath)) Directory.CreateDirectory(tmpPath);
				DirectoryInfo[] SubDir = objDir.GetDirectories();
				foreach (DirectoryInfo TmpDir in SubDir)
				{
					TmpDir.MoveTo(tmpPath + TmpDir.Name);
				}
				DirectoryInfo[] Dirs = objDir.GetDirectories();
				foreach (DirectoryInfo Dir in Dirs)
				{
					Copy(DirectoryPath, DirAddress);
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}


		public bool CopyAllFile(string srcPath, string inPath)
		{
			try
			{
				// Copies only files directly inside srcPath, each through CopyFile, whose false
				// result is ignored here; subfolders are not copied, and if inPath does not exist
				// every copy fails silently. Returns false only when srcPath is missing.
				if (Directory.Exists(srcPath))
				{
					DirectoryInfo d = new DirectoryInfo(srcPath);
					FileInfo[] Files = d.GetFiles();
					if (Files != null)
					{
						foreach (FileInfo fi in Files)
						{
							this.CopyFile((srcPath + "/" + fi.Name), (inPath + "/" + fi.Name));
						}
					}
					return true;
				}
				return false;
			}
			catch (Exception ee)
			{
				throw new Exception(ee.Message);
			}
		}



		public void CopyDirectory(string DirectoryPath, string DirAddress)
		{


			// addname is the last segment of DirectoryPath: "C:\src\tpl" gives index 7 and addname
			// "tpl", so the copy lands in DirAddress/tpl. A DirectoryPath ending in a separator
			// gives an empty addname, making DirAddress itself the target.
			int j = DirectoryName(DirectoryPath);
			string addname = DirectoryPath.Substring(j);
			// An existing target is wiped through DeleteFolder and recreated, so files present
			// only in the target are lost; this replaces rather than merges, unlike
			// UpdateDirectory.
			if (Directory.Exists(DirAddress + "/" + addname))
			{
				try
				{
					DeleteFolder(DirAddress + "/" + addname.Trim());
					Directory.CreateDirectory(DirAddress + "/" + addname);
				}
				catch (Exception e)
				{
					throw new Exception(e.Message);
				}
			}
			else
			{
				Directory.CreateDirectory(DirAddress + "/" + addname);
			}
			try
			{
				//创建目录结构 

				DirectoryInfo objDir = new DirectoryInfo(DirectoryPath);
				// Files are copied with overwrite, then each subfolder recurses with the new
				// target as DirAddress, so its own name is appended one level deeper and the whole
				// tree is mirrored.
				FileInfo[] Files = objDir.GetFiles();
				DirectoryInfo[] Dirs = objDir.GetDirectories();

				foreach (FileInfo fi in Files)
				{
					File.Copy(DirectoryPath + "/" + fi.Name, DirAddress + "/" + addname + "/" + fi.Name, true);
				}
				foreach (DirectoryInfo Dir in Dirs)
				{
					CopyDirectory(DirectoryPath + "/" + Dir.Name, DirAddress + "/" + addname);
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}




		public int DirectoryName(string DirectoryPath)
		{
			int i = 0;
			char[] ch = DirectoryPath.ToCharArray();
			// Returns the index just after the last "\" or "/". With neither the loop ends at j = 0 and
			// returns 1, so the first character is dropped by the callers' Substring.
			for (int j = ch.Length - 1; j >= 0; j--)
			{
				i = j;
				if (ch[j].ToString().Trim().Equals("\\") || ch[j] == '/')
				{
					break;
				}
			}
			// For "D:\a\b" the loop stops at j = 4 and returns 5, the start of "b".
			return i + 1;
		}


		/// <summary>
		/// 获取删除 文件夹名字
		/// </summary>
		/// <returns></returns>


		public string GetDelFolderName(string DirAddress, string srcName)
		{
			// Builds "bl_<srcName>_<year-month-day> <hour-minute-second>" with unpadded numbers,
			// so a time of 9:05:07 appears as "9-5-7".
			string DateTimeNow_date, DateTimeNow_time;
			string fdname;
			string restr;


			DateTimeNow_date = DateTime.Today.Year.ToString() + "-" + DateTime.Today.Month.ToString() + "-" + DateTime.Today.Day.ToString();
			DateTimeNow_time = DateTime.Now.Hour.ToString().Trim() + "-" + DateTime.Now.Minute.ToString().Trim() + "-" + DateTime.Now.Second.ToString().Trim();

			restr = "";
			fdname = "bl_" + srcName + "_" + DateTimeNow_date + " " + DateTimeNow_time;
			try
			{
				// r.Next(99) yields 0 to 98; the suffixed name is returned without a second
				// existence check.
				if (!Directory.Exists(DirAddress + "/" + fdname))
				{
					restr = fdname;
				}
				else
				{
					Random r = new Random();
					string str = Convert.ToString(r.Next(99)).Trim();
					restr = fdname + "_" + str;
				}

				return restr;
			}
			catch (Exception)
			{
				// On any exception the caller still receives a name, prefixed with a fixed marker
				// string.
				return "异常错误_" + fdname;
			}

		}



		/// <summary>
		/// 更新目录
		/// </summary>
		/// <param name="DirectoryPath"></param>
		/// <param name="DirAddress"></param>
		public void UpdateDirectory(string DirectoryPath, string DirAddress, bool bl)
		{
			// Merges DirectoryPath into DirAddress, overwriting same-named files and leaving extra
			// target files alone. With bl true the tree lands under DirAddress/<last segment of
			// DirectoryPath>; with bl false top-level files go straight into DirAddress, and each
			// subfolder is merged with bl true into DirAddress/<subfolder name>, so only the top
			// level is flattened.
			try
			{
				int j = DirectoryName(DirectoryPath);
				string addname = DirectoryPath.Substring(j);
				// With bl false nothing is created, so DirAddress must already exist for the
				// top-level copies.
				if (!Directory.Exists(DirAddress + "/" + addname))
				{
					if (bl)
					{
						Directory.CreateDirectory(DirAddress + "/" + addname);
					}
				}


				//创建目录结构 

				DirectoryInfo objDir = new DirectoryInfo(DirectoryPath);
				FileInfo[] Files = objDir.GetFiles();
				DirectoryInfo[] Dirs = objDir.GetDirectories();

				foreach (FileInfo fi in Files)
				{
					if (!bl)
					{
						if (File.Exists(DirAddress + "/" + fi.Name))
						{
							// Removing the old file through deleteFile clears ReadOnly before
							// File.Copy writes the new one.
							this.deleteFile(DirAddress + "/" + fi.Name);
						}
						File.Copy(DirectoryPath + "/" + fi.Name, DirAddress + "/" + fi.Name, true);

					}
					else
					{
						if (File.Exists(DirAddress + "/" + addname + "/" + fi.Name))
						{
							this.deleteFile(DirAddress + "/" + addname + "/" + fi.Name);
						}
						File.Copy(DirectoryPath + "/" + fi.Name, DirAddress + "/" + addname + "/" + fi.Name, true);
					}
				}
				foreach (DirectoryInfo Dir in Dirs)
				{
					if (bl)
					{
						this.UpdateDirectory(DirectoryPath + "/" + Dir.Name, DirAddress + "/" + addname, true);
					}
					else
					{
						this.UpdateDirectory(DirectoryPath + "/" + Dir.Name, DirAddress, true);
					}
				}




			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}

		/// <summary>
		/// 更新WTX包
		/// </summary>
		/// <param name="DirectoryPath"></param>
		/// <param name="DirAddress"></param>
		public void UpdateDirectory2(string DirectoryPath, string DirAddress, bool bl)
		{
			// Walks and lays out the tree like UpdateDirectory, but a file is copied only when no
			// file of that name exists at the target, so files already in DirAddress are never
			// replaced.
			try
			{
				int j = DirectoryName(DirectoryPath);
				string addname = DirectoryPath.Substring(j);
				if (!Directory.Exists(DirAddress + "/" + addname))
				{
					if (bl)
					{
						Directory.CreateDirectory(DirAddress + "/" + addname);
					}
				}


				//创建目录结构 

				DirectoryInfo objDir = new DirectoryInfo(DirectoryPath);
				FileInfo[] Files = objDir.GetFiles();
				DirectoryInfo[] Dirs = objDir.GetDirectories();

				foreach (FileInfo fi in Files)
				{
					if (!bl)
					{
						//不存在则覆盖
						if (!File.Exists(DirAddress + "/" + fi.Name))
						{
							File.Copy(DirectoryPath + "/" + fi.Name, DirAddress + "/" + fi.Name, true);
						}

					}
					else
					{
						//不存在则覆盖
						if (!File.Exists(DirAddress + "/" + addname + "/" + fi.Name))
						{
							File.Copy(DirectoryPath + "/" + fi.Name, DirAddress + "/" + addname + "/" + fi.Name, true);
						}

					}
				}
				foreach (DirectoryInfo Dir in Dirs)
				{
					if (bl)
					{
						this.UpdateDirectory2(DirectoryPath + "/" + Dir.Name, DirAddress + "/" + addname, true);
					}
					else
					{
						this.UpdateDirectory2(DirectoryPath + "/" + Dir.Name, DirAddress, true);
					}
				}




			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}




		/// <summary>
		/// 路径中是否含有xpi
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public bool checkdir(string p1, string p2)
		{
			//p1 工程文件夹 p2：模版文件夹
			DirectoryInfo p1dir = new DirectoryInfo(p1);
			// True only when p1 directly holds at least one *.xpi and p2 directly holds exactly as
			// many *.xpj: 3 and 3 gives true, 3 and 2 or 0 and 0 give false. A missing folder
			// makes GetFiles throw.
			DirectoryInfo p2dir = new DirectoryInfo(p2);
			FileInfo[] p1files = p1dir.GetFiles("*.xpi");
			FileInfo[] p2files = p2dir.GetFiles("*.xpj");
			bool biao = true;
			if (p1files.Length > 0)
			{
				if (p1files.Length != p2files.Length)
					biao = false;
			}
			else
			{		//p1dir 中没含有背景图片， 
				biao = false;
			}
			return biao;


		}
		/// <summary>
		/// 模版文件中 包含 编辑器需要的文件结构
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool checkeditormodelfile(string path)
		{
			bool flag = false;
			// config.wtl, button.png and the bgimg folder must all exist and bgimg must directly
			// contain at least one *.xpi; anything less returns false without throwing.
			if (File.Exists(path + "/config.wtl") && File.Exists(path + "/button.png") && Directory.Exists(path + "/bgimg"))
			{
				DirectoryInfo Di = new DirectoryInfo(path + "/bgimg");
				FileInfo[] p1files = Di.GetFiles("*.xpi");
				if (p1files.Length > 0)
				{
					flag = true;
				}

			}
			return flag;
		}
		/// <summary>
		/// 模版文件 包含 生成器需要的文件结构
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool checkgeneratormodelfile(string path)
		{
			bool flag = false;
			// The generator layout needs config.xtw and at least one *.xpj directly in bgimg;
			// button.png is not required here.
			if (File.Exists(path + "/config.xtw") && Directory.Exists(path + "/bgimg"))
			{
				DirectoryInfo Di = new DirectoryInfo(path + "/bgimg");
				FileInfo[] p1files = Di.GetFiles("*.xpj");
				if (p1files.Length > 0)
				{
					flag = true;
				}
			}
			return flag;
		}
		/// <summary>
		/// 获取文件or文件夹名
		/// </summary>
		/// <param name="fullname"></param>
		/// <returns></returns>
		public string getdirname(string fullname)
		{
			// Returns the text after the last separator: "C:\a\b.txt" gives "b.txt"; with no
			// separator the index is -1 and the whole string comes back, and a trailing separator
			// gives an empty string.
			int len = fullname.LastIndexOfAny(new char[] { '\\', '/' });
			return fullname.Substring(len + 1);
		}
		/// <summary>
		/// 路径是否存在
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool checkDirExists(string path)
		{
			return Directory.Exists(path);
		}
		public bool checkContainerDir(string p1,string p2)
		{
			// p1 is p2 or lies below it: "C:\ab" is not inside "C:\a". The test is case-sensitive.
			string dir = p2.TrimEnd('\\', '/');
			if (p1 == p2 || p1.StartsWith(dir + "\\") || p1.StartsWith(dir + "/"))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 写文件
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="filecont"></param>
		/// <returns></returns>
		public bool WriteFile(string filename, string filecont)
		{
			// Overwrites filename as UTF-8, with the byte order mark Encoding.UTF8 adds; errors
			// propagate, so whenever the method returns, the result is true.
			StreamWriter sw = new StreamWriter(filename, false,Encoding.UTF8);
			sw.Write(filecont);
			sw.Close();
			return true;
		}
		/// <summary>
		/// Written by getAllFiles with the scanned folder's own name length and read right after by
		/// ZipFileCreate and ZipFileCreate2 to cut entry names.
		/// </summary>
		private int dirnamelength;
		/// <summary>
		/// SharpZipLib deflate level, from 0 (store) to 9 (smallest); all three zip writers use it.
		/// </summary>
		private int ziplevel = 6;
		/// <summary>
		/// 压缩文件的创建 sharpziplibsharpzipliblibSharpZipLib.dll
		/// </summary>
		/// <param name="zipfilecreateName"></param>
		/// <param name="filePath"></param>
		public void ZipFileCreate(string zipfilecreateName, string filePath)
		{
			// Passing false means the .cpf file beside the folder is not added.
			ZipFileCreate(zipfilecreateName, filePath, false);
		}



		public void ZipFileCreate(string zipfilecreateName, string filePath,bool f)
		{
			// File.Create truncates any existing archive at zipfilecreateName. Each file is read
			// whole into memory, its size and CRC-32 are set on the entry before PutNextEntry, and
			// the bytes are then written for deflation.
			ZipOutputStream zipoutstream = new ZipOutputStream(File.Create(zipfilecreateName));
			zipoutstream.SetLevel(ziplevel);	// 压缩质量和压缩速度的平衡点
			Crc32 CRC = new Crc32();
			Hashtable allFiles = getAllFiles(filePath,f);
			// Hashtable enumeration order is unspecified, so entries are not written in folder
			// order.
			foreach (DictionaryEntry item in allFiles)
			{
				// With f true and filePath "C:\pkg\tpl", the key "C:\pkg\tpl.cpf" is cut at index
				// 7 and stored as "tpl.cpf", beside the tpl folder's entries.
				FileStream fs = File.OpenRead(item.Key.ToString());
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
				// Entry names keep the source folder's own name as the top level: with filePath
				// "C:\pkg\tpl" and dirnamelength 3, "C:\pkg\tpl\a\b.png" is stored as
				// "tpl\a\b.png". This relies on getAllFiles having just set dirnamelength for this
				// same filePath.
				ZipEntry entry = new ZipEntry(item.Key.ToString().Substring(filePath.Length - dirnamelength));
				entry.DateTime = (DateTime)item.Value;
				entry.Size = fs.Length;
				fs.Close();
				CRC.Reset();
				CRC.Update(buffer);
				entry.Crc = CRC.Value;
				zipoutstream.PutNextEntry(entry);
				zipoutstream.Write(buffer, 0, buffer.Length);
			}
			// Finish writes the central directory before Close releases the archive file.
			zipoutstream.Finish();
			zipoutstream.Close();
		}
		/// <summary>
		/// 根据给的参数 创建zip格式的文件到指定的路径
		/// </summary>
		/// <param name="zipfilecreateName"></param>
		/// <param name="filePath"></param>
		/// <param name="f"></param>
		public void ZipFileCreate1(string zipfilecreateName, string filePath, bool f,string comment)
		{
			// Differs from ZipFileCreate in two ways: entries are stored flat under bare file
			// names, so same-named files from different subfolders map to the same entry name, and
			// comment becomes the archive comment.
			ZipOutputStream zipoutstream = new ZipOutputStream(File.Create(zipfilecreateName));
			zipoutstream.SetLevel(ziplevel);	// 压缩质量和压缩速度的平衡点
			Crc32 CRC = new Crc32();
			Hashtable allFiles = getAllFiles(filePath, f);
			foreach (DictionaryEntry item in allFiles)
			{
				FileStream fs = File.OpenRead(item.Key.ToString());
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
				string restr = item.Key.ToString();
				// "C:\pkg\tpl\a\b.png" is stored as "b.png".
				ZipEntry entry = new ZipEntry(restr.Substring(restr.LastIndexOfAny(new char[] { '\\', '/' })+1));
				entry.DateTime = (DateTime)item.Value;
				entry.Size = fs.Length;
				fs.Close();
				CRC.Reset();
				CRC.Update(buffer);
				entry.Crc = CRC.Value;
				zipoutstream.PutNextEntry(entry);
				zipoutstream.Write(buffer, 0, buffer.Length);
			}
			// The comment is set before Finish, which writes it into the archive's end record.
			zipoutstream.SetComment(comment);
			zipoutstream.Finish();
			zipoutstream.Close();
		}

		public void ZipFileCreate2(string zipfilecreateName, string filePath,bool f,string comment)
		{
			// Names entries like ZipFileCreate, keeping the folder name as the top level, and adds
			// the archive comment that ReadZipFileComment reads back.
			ZipOutputStream zipoutstream = new ZipOutputStream(File.Create(zipfilecreateName));
			zipoutstream.SetLevel(ziplevel);	// 压缩质量和压缩速度的平衡点
			Crc32 CRC = new Crc32();
			Hashtable allFiles = getAllFiles(filePath, f);
			foreach (DictionaryEntry item in allFiles)
			{
				FileStream fs = File.OpenRead(item.Key.ToString());
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
				ZipEntry entry = new ZipEntry(item.Key.ToString().Substring(filePath.Length - dirnamelength));
				entry.DateTime = (DateTime)item.Value;
				entry.Size = fs.Length;
				fs.Close();
				CRC.Reset();
				CRC.Update(buffer);
				entry.Crc = CRC.Value;
				zipoutstream.PutNextEntry(entry);
				zipoutstream.Write(buffer, 0, buffer.Length);
				
			}
			zipoutstream.SetComment(comment);
			zipoutstream.Finish();
			zipoutstream.Close();
		}
		public string ReadZipFileComment(string path)
		{
			// Opens the archive only to read its comment. Any failure, such as a missing or
			// damaged file, is shown in a message box and an empty string is returned, the same
			// result as an archive without a comment.
			string comment = "";
			try
			{
				ZipFile zipFi = new ZipFile(path);
				comment = zipFi.ZipFileComment;
				zipFi.Close();
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.ToString());
			}
			return comment;
		}

		/// <summary>
		/// 检查目录结构中是否含有文件结构
		/// </summary>
		/// <param name="filepath"></param>
		/// <returns></returns>
		private bool checkwtwdir(ref string filepath)
		{
			// Searches filepath and all its subfolders for *.cpf. With exactly one match, filepath
			// becomes that file's full path minus its last four characters, so
			// "C:\pkg\sub\tpl.cpf" gives "C:\pkg\sub\tpl", and true is returned; zero or several
			// matches, or a missing folder, leave filepath unchanged and return false.
			bool f = false;
			if (Directory.Exists(filepath))
			{
				DirectoryInfo di = new DirectoryInfo(filepath);
				FileInfo[] childfile = di.GetFiles("*.cpf", SearchOption.AllDirectories);
				if (childfile.Length == 1)
				{
					filepath = childfile[0].FullName.Substring(0, childfile[0].FullName.Length - 4);
					f = true;
				}
				else//文件中不含有 相应的文件 或者 含有多个文件
				{
					f = false;
				}
			}
			return f;
		}
		/// <summary>
		/// 获取目录下的所有文件
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private Hashtable getAllFiles(string filePath, bool f)
		{
			// Keys are full paths and values their LastWriteTime; a missing folder throws
			// FileNotFoundException. dirnamelength is set here as a side effect for the zip
			// writers.
			Hashtable hashtable = new Hashtable();
			DirectoryInfo dir = new DirectoryInfo(filePath);
			if (!dir.Exists) throw new FileNotFoundException("目录:" + dir.FullName + "没有找到!");

			dirnamelength = dir.Name.Length;
			getAllDirFiles(dir, hashtable);
			getAllDirsFiles(dir.GetDirectories(), hashtable);
			if (f)
			{
				FileInfo file2 = new FileInfo(filePath + ".cpf");
				// The .cpf beside the folder is added without an existence check; if it is absent,
				// File.OpenRead in the zip writer throws later.
				hashtable.Add(file2.FullName, file2.LastWriteTime);
			}
			return hashtable;
		}
		/// <summary>
		/// 获取目录下所有文件及目录下的文件
		/// </summary>
		/// <param name="dirs"></param>
		/// <param name="filesList"></param>
		private void getAllDirsFiles(DirectoryInfo[] dirs, Hashtable filesList)
		{
			// Depth-first: each folder's files are added, then its subfolders recursively; full
			// paths are unique, so Hashtable.Add never meets a repeated key here.
			foreach (DirectoryInfo dir in dirs)
			{
				foreach (FileInfo file in dir.GetFiles("*.*"))
				{
					filesList.Add(file.FullName, file.LastWriteTime);
				}
				getAllDirsFiles(dir.GetDirectories(), filesList);
			}

		}
		/// <summary>
		/// 获取目录下（不包含子目录）的文件
		/// </summary>
		/// <param name="dir"></param>
		/// <param name="filesList"></param>
		private void getAllDirFiles(DirectoryInfo dir, Hashtable filesList)
		{
			// Only dir's own files; getAllFiles pairs this with getAllDirsFiles for the
			// subfolders.
			foreach (FileInfo file in dir.GetFiles("*.*"))
			{
				filesList.Add(file.FullName, file.LastWriteTime);
			}

		}


		/// <summary>
		/// 用Ionic.Zip解压压缩文件到指定文件夹
		/// </summary>
		/// <param name="FileToUpZip">要解压的文件</param>
		/// <param name="ZipedFolder">解压到此文件夹</param>
		public void UnZip(string FileToUpZip, string ZipedFolder)
		{
			// Entry names are decoded with SharpZipLib's default code page, matching the archives
			// written above. Entries whose path would resolve outside ZipedFolder are skipped
			// without notice; the rest are extracted with their folder structure.
			Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(FileToUpZip, new Ionic.Zip.ReadOptions { Encoding = Encoding.GetEncoding(ZipConstants.DefaultCodePage) });
			foreach (Ionic.Zip.ZipEntry e in zip)
			{
				if (!IsEntryInsideFolder(ZipedFolder, e.FileName))
					continue;
				e.Extract(ZipedFolder);
			}
			zip.Dispose();
		}

		private static bool IsEntryInsideFolder(string folder, string entryName)
		{
			// Resolves the folder, or the current directory when empty, to an absolute path ending
			// in a separator, combines the entry name, normalises "..", then requires the result
			// to start with that base, ignoring case. With base "D:\out\", "a/../../x.txt"
			// resolves to "D:\x.txt" and is rejected, while "a/b.txt" passes; the trailing
			// separator keeps "D:\outer" from matching.
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;
			string target = Path.GetFullPath(Path.Combine(baseDir, entryName));
			return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		public string GetZipWTWName(string FileToUpZip)
		{
			// Returns the stored name of the first entry ending in ".cpf" in archive order,
			// including any folder part, or an empty string when none exists; the suffix test is
			// case-sensitive.
			Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(FileToUpZip, new Ionic.Zip.ReadOptions { Encoding = Encoding.GetEncoding(ZipConstants.DefaultCodePage) });
			string filename = "";
			foreach (Ionic.Zip.ZipEntry E in zip)
			{
				if (E.FileName.EndsWith(".cpf"))
				{
					filename = E.FileName;
					break;
				}
			}
			zip.Dispose();
			return filename;
		}
		public string winRAR(string dirPath, string zipPath, string smarkPath, string defaultValue, bool del)
		{
			string restr;
			try
			{
				// Reads WinRAR's App Paths key: its default value must be non-empty, and its Path
				// value gives the folder searched for Wtwsm.SFX. A missing key leaves retkey null,
				// and that exception's message is returned instead of defaultValue.
				RegistryKey retkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
				string winrarExePath = retkey.GetValue("").ToString();

				if (!winrarExePath.Equals(""))
				{
					Process p = new Process();
					// The process is started by name rather than from winrarExePath, and Start
					// does not wait, so defaultValue comes back while archiving may still be
					// running.
					p.StartInfo.FileName = "Winrar.exe";
					p.StartInfo.CreateNoWindow = false;
					//自解压信息
					string sfxpath = retkey.GetValue("Path").ToString() + "/" + "Wtwsm.SFX";
					// When Wtwsm.SFX exists it is named after -sfx as the self-extracting module;
					// otherwise -sfx alone uses WinRAR's default module. del adds -df, so WinRAR
					// deletes the source files after archiving, and a non-empty smarkPath is
					// passed with -z as the comment file.
					if (System.IO.File.Exists(sfxpath))
					{
						if (smarkPath.Equals(""))
						{
							if (del)
								p.StartInfo.Arguments = @"a -r -df -ep1 """ + zipPath + @""" -s -ibck -sfx " + sfxpath + @" """ + dirPath.Trim() + @"""";
							else
								p.StartInfo.Arguments = @"a -r -ep1 """ + zipPath + @""" -s -ibck -sfx " + sfxpath + @" """ + dirPath.Trim() + @"""";
						}
						else
						{
							if (del)
								p.StartInfo.Arguments = @"a -r -df -ep1 """ + zipPath + @""" -s -ibck -z" + smarkPath + " -sfx " + sfxpath + @" """ + dirPath.Trim() + @"""";
							else
								p.StartInfo.Arguments = @"a -r -ep1 """ + zipPath + @""" -s -ibck -z" + smarkPath + " -sfx " + sfxpath + @" """ + dirPath.Trim() + @"""";
						}

					}
					else
					{
						if (!smarkPath.Equals(""))
						{
							if (del)
								p.StartInfo.Arguments = @"a -r -df -ep1 """ + zipPath + @""" -s -ibck -z" + smarkPath + " -sfx " + @""""
									 + dirPath.Trim() + @"""";
							else
								p.StartInfo.Arguments = @"a -r -ep1 """ + zipPath + @""" -s -ibck -z" + smarkPath + " -sfx " + @""""
									 + dirPath.Trim() + @"""";
						}
						else
						{
							if (del)
								p.StartInfo.Arguments = @"a -r -df -ep1 """ + zipPath
									 + @""" -s -ibck -sfx " + @"""" + dirPath.Trim() + @"""";
							else
								p.StartInfo.Arguments = @"a -r -ep1 """ + zipPath
									 + @""" -s -ibck -sfx " + @"""" + dirPath.Trim() + @"""";
						}
					}
					p.Start();
				}
				restr = defaultValue;
			}
			catch (Exception exe)
			{
				restr = exe.Message;
			}
			return restr;
		}

		/// <summary>
		/// 写大文件
		/// </summary>
		/// 
		/// <param name="filename"> 文件明</param>
		/// <param name="Arr"> 内容集合</param>
		/// <returns> 返回写入状态</returns>
		public bool WriteFile(string filename, ArrayList Arr)
		{
			// Writes each item's ToString on its own line using Encoding.Default, the system ANSI
			// code page on .NET Framework, unlike the UTF-8 overload. An empty list writes
			// nothing, leaves any existing file untouched and returns false; errors are rethrown
			// with only their message.
			try
			{
				//文件
				if (Arr.Count > 0)
				{
					//写入文件

					StreamWriter sw = new StreamWriter(filename, false, Encoding.Default);
					for (int i = 0; i < Arr.Count; i++)
					{
						sw.WriteLine(Arr[i]);
					}
					sw.Close();

					return true;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return false;
		}



		/// <summary>
		/// 读取注册表设备路径
		/// </summary>
		/// <param name="path"></param>
		/// <param name="name"></param>
		/// <returns></returns>

		public string Read_WinEx(string path, string name)
		{
			try
			{
				// Reads from HKEY_LOCAL_MACHINE, read-only: path is the subkey and name the value
				// name, where an empty name selects the key's default value; the value is
				// converted with ToString and trimmed.
				RegistryKey retkey = Registry.LocalMachine.OpenSubKey(path.Trim(), false);

				if (retkey != null)
				{
					if (retkey.GetValue(name.Trim()) != null)
					{
						return retkey.GetValue(name.Trim()).ToString().Trim();
					}
					// A missing value reads as an empty string.
					retkey.Close();
					return "";
				}
				return "";
			}
			catch (Exception ex)
			{
				// Errors such as denied access are shown in a message box, then the same empty
				// string as a missing key or value is returned.
				MessageBox.Show(ex.Message);
				return "";
			}
		}




		/// <summary>
		/// 转换全角为半角
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public string CharConverter(String source)
		{
			// Characters from U+FF01 to U+FF5D map one to one onto '!' through '}', the
			// ideographic space U+3000 becomes a plain space, and every other character, including
			// U+FF5E, passes through unchanged. A null source throws.
			StringBuilder strBuilder = new StringBuilder(source.Length);
			for (Int32 i = 0; i < source.Length; i++)
			{
				if (source[i] >= '\uFF01' && source[i] <= '\uFF5D')
				//转全角字符
				{
					// 65248 is 0xFEE0: U+FF21 full-width 'A' becomes U+0041 'A', and U+FF10
					// full-width zero becomes '0'.
					strBuilder.Append((char)(source[i] - 65248));
					continue;
				}
				if (source[i] == '\u3000')//全角空白符
				{
					strBuilder.Append(' ');
					continue;
				}
				strBuilder.Append(source[i]);
			}
			return strBuilder.ToString();
		}

	}
}
