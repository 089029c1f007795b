// Stand-in for Scripting.FileSystemObject (COM Windows Script Runtime): the folder members the back office calls, done with System.IO.
using System;
using System.IO;

namespace Scripting
{
	/// <summary>
	/// 文件系统对象：文件夹的判断、创建、移动和删除
	/// </summary>
	public class FileSystemObject
	{
		/// <summary>
		/// 文件夹是否存在
		/// </summary>
		public bool FolderExists(string FolderSpec)
		{
			return Directory.Exists(FolderSpec);
		}

		/// <summary>
		/// 创建文件夹。文件夹已存在或上级文件夹不存在时出错
		/// </summary>
		public void CreateFolder(string Path)
		{
			string full = System.IO.Path.GetFullPath(Path);
			if (Directory.Exists(full) || File.Exists(full))
			{
				throw new IOException("File already exists: " + Path);
			}
			string parent = System.IO.Path.GetDirectoryName(full.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
			if (parent != null && !Directory.Exists(parent))
			{
				throw new DirectoryNotFoundException("Path not found: " + Path);
			}
			Directory.CreateDirectory(full);
		}

		/// <summary>
		/// 删除文件夹及其中的全部内容。Force为true时只读文件也删除
		/// </summary>
		public void DeleteFolder(string FolderSpec, bool Force)
		{
			if (!Directory.Exists(FolderSpec))
			{
				throw new DirectoryNotFoundException("Path not found: " + FolderSpec);
			}
			if (Force)
			{
				foreach (string file in Directory.GetFiles(FolderSpec, "*", SearchOption.AllDirectories))
				{
					File.SetAttributes(file, FileAttributes.Normal);
				}
			}
			Directory.Delete(FolderSpec, true);
		}

		/// <summary>
		/// 移动文件夹。目标以路径分隔符结尾时移入该文件夹，否则移到该名称（目标不能已存在）
		/// </summary>
		public void MoveFolder(string Source, string Destination)
		{
			string dest = Destination;
			if (dest.EndsWith("\\") || dest.EndsWith("/"))
			{
				dest = System.IO.Path.Combine(dest, System.IO.Path.GetFileName(Source.TrimEnd('\\', '/')));
			}
			Directory.Move(Source, dest);
		}
	}
}
