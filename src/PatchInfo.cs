/*
 * Builds a one-line summary of installed patches, such as "(Patch0012, text)", by reading
 * PatchInfo.xml from each subfolder of the Official folder under CommonApplicationData,
 * SubFolderPath and the module version. The module version comes from RegistryAccesser. If the
 * version is empty or the folder is missing, the result is an empty string. Each folder adds its
 * DispInfo text, or else "Patch" plus its Revision. Folders that give neither, or whose file fails
 * to load, add nothing.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using DSSLogger;

namespace DSS.App.FileDownloader
{
	/// <summary>
	/// パッチ情報アクセスクラス
	/// </summary>
	public class PatchInfo
	{
		/// <summary>
		/// パッチ情報ファイルが保存されているサブフォルダのパス
		/// </summary>
		/// <remarks>モジュール名、パッチフォルダの前までのパス</remarks>
		private const string SubFolderPath = @"Minoza\Patch\FileDownloader";

		/// <summary>
		/// パッチ情報ファイルが保存されているサブフォルダの名称
		/// </summary>
		private const string SubFolderName = @"Official";

		/// <summary>
		/// パッチ情報ファイル名
		/// </summary>
		private const string FileName = @"PatchInfo.xml";

		/// <summary>
		/// パッチフォルダ名のプレフィックス
		/// </summary>
		private const string PatchPrefix = "Patch";

		/// <summary>
		/// PatchInfoのXPath
		/// </summary>
		private const string PatchInfoXPath = @"/DSSPatch/PatchInfo";

		/// <summary>
		/// パッチ表示用情報のXPath
		/// </summary>
		private const string DispInfoXPath = @"DispInfo";

		/// <summary>
		/// リビジョンのXPath
		/// </summary>
		private const string RevisionXPath = @"Revision";

		/// <summary>
		/// パッチ情報文字列の取得
		/// </summary>
		/// <returns></returns>
		public static string GetPatchInformationString()
		{
			string moduleVersion = RegistryAccesser.GetModuleVersion();

			if(string.IsNullOrEmpty(moduleVersion))
				return string.Empty;

			string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string folderPath = Path.Combine(commonAppData, SubFolderPath);
			folderPath = Path.Combine(folderPath, moduleVersion);
			folderPath = Path.Combine(folderPath, SubFolderName);

			if (!Directory.Exists(folderPath))
			{
				return string.Empty;
			}

			// Entries are joined in the order in which GetDirectories returns the folders.
			string[] patchFolders = Directory.GetDirectories(folderPath);
			string result = string.Empty;
			// needParenthesis stays true until the first entry is added; it picks "(" or ", " and
			// decides at the end whether to close.
			bool needParenthesis = true;

			foreach (string patchFolder in patchFolders)
			{
				string filePath = Path.Combine(patchFolder, FileName);

				if (File.Exists(filePath))
				{
					try
					{
						XmlDocument document = new XmlDocument();
						// With no resolver, Load does not fetch external DTDs or entities the file
						// refers to.
						document.XmlResolver = null;
						document.Load(filePath);
						XmlNode patchInfoNode = document.SelectSingleNode(PatchInfoXPath);
						// If the file has no /DSSPatch/PatchInfo node, patchInfoNode is null and
						// this call throws; the catch below logs it and the folder adds nothing.
						XmlNode dispInfoNode = patchInfoNode.SelectSingleNode(DispInfoXPath);

						if (dispInfoNode == null)
						{
							// ないのがあってもスキップする
							continue;
						}

						string patchInfo = dispInfoNode.InnerText;

						// An empty DispInfo falls back to the Revision element.
						if (string.IsNullOrEmpty(patchInfo))
						{
							XmlNode revisionNode = patchInfoNode.SelectSingleNode(RevisionXPath);

							if (revisionNode == null)
							{
								// ないのがあってもスキップする
								continue;
							}

							string revisionString = revisionNode.InnerText;

							if (string.IsNullOrEmpty(revisionString))
							{
								// ないのがあってもスキップする
								continue;
							}

							int revisionValue;

							if (int.TryParse(revisionString, out revisionValue))
							{
								// D4 pads to at least four digits: "12" gives Patch0012, while
								// "12345" gives Patch12345.
								patchInfo = PatchPrefix + revisionValue.ToString("D4");
							}
							else
							{
								// ない場合もあり得る
								patchInfo = PatchPrefix + revisionString;
							}
						}

						// Example: folders yielding "A" and then revision "7" produce "(A,
						// Patch0007)".
						if (needParenthesis)
						{
							result = @"(";
							needParenthesis = false;
						}
						else
						{
							result += @", ";
						}

						result += patchInfo;
					}
					catch (Exception e)
					{
						// アプリケーション起動直後で、エラー表示できるフォームのない状況
						DebugLogWritter.Error(MethodInfo.GetCurrentMethod(), "Exception", e);
					}
				}
			}

			// The parenthesis is closed only if an entry opened it; when nothing was added, the
			// empty string is returned.
			if (!needParenthesis && result.Length > 0)
			{
				result += @")";
			}

			return result;
		}
	}
}
