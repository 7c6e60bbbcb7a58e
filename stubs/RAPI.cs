// Stand-in for OpenNETCF.Desktop.Communication.RAPI, the desktop link to a Pocket PC's files.
// The device is not rebuilt: the folder named by the environment variable RAPI_DEVICE_ROOT stands
// for the device's root, and a device path such as \Storage\data\DSParametres.xml is that folder
// plus the path with '/' for '\'. Only the members that TaFeTaListeRC calls are here.
using System;
using System.Data;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
	/// <summary>
	/// Reads, writes and deletes files of the stand-in device folder.
	/// </summary>
	public class RAPI
	{
		/// <summary>
		/// Succeeds when the device folder exists, as a docked device would answer.
		/// </summary>
		public void Connect()
		{
			if (!Directory.Exists(Root()))
			{
				throw new IOException("No device: RAPI_DEVICE_ROOT does not name a folder");
			}
		}

		public void Disconnect()
		{
		}

		public void ReadXmlShemaFromDevice(ref DataSet ds, string devicePath)
		{
			ds.ReadXmlSchema(LocalPath(devicePath));
		}

		public void ReadXmlFromDevice(ref DataSet ds, string devicePath)
		{
			ds.ReadXml(LocalPath(devicePath));
		}

		public void WriteXmlToDevice(DataSet ds, string devicePath)
		{
			ds.WriteXml(LocalPath(devicePath));
		}

		public void DeleteDeviceFile(string devicePath)
		{
			File.Delete(LocalPath(devicePath));
		}

		/// <summary>
		/// Names of the subfolders of a device folder, sorted.
		/// </summary>
		public string[] GetDeviceFolders(string devicePath)
		{
			string[] folders = Directory.GetDirectories(LocalPath(devicePath));
			for (int i = 0; i < folders.Length; i++)
			{
				folders[i] = Path.GetFileName(folders[i]);
			}
			Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
			return folders;
		}

		private static string Root()
		{
			return Environment.GetEnvironmentVariable("RAPI_DEVICE_ROOT") ?? "";
		}

		private static string LocalPath(string devicePath)
		{
			return Path.Combine(Root(), devicePath.Replace('\\', '/').TrimStart('/'));
		}
	}
}
