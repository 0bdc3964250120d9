/*
 * Looks up the executable that Windows associates with a file extension and shell verb, through
 * the Shlwapi AssocQueryString call. AssocQueryStringInvoke makes two calls: the first, with no
 * buffer, only learns the required length, and the second fills a StringBuilder of that size. Any
 * other result code raises InvalidOperationException.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Belveza.Ftp4Elo.Configuration
{
	public static class ShellHelper
	{
		[Flags]
		enum AssocF : uint
		{
			None = 0,
			Init_NoRemapCLSID = 0x1,
			Init_ByExeName = 0x2,
			Open_ByExeName = 0x2,
			Init_DefaultToStar = 0x4,
			Init_DefaultToFolder = 0x8,
			NoUserSettings = 0x10,
			NoTruncate = 0x20,
			Verify = 0x40,
			RemapRunDll = 0x80,
			NoFixUps = 0x100,
			IgnoreBaseClass = 0x200,
			Init_IgnoreUnknown = 0x400,
			Init_FixedProgId = 0x800,
			IsProtocol = 0x1000,
			InitForFile = 0x2000,
		}

		/// <summary>
		/// Values start at 1 and follow in declaration order, so reordering or removing members
		/// changes the numbers passed to the native call.
		/// </summary>
		enum AssocStr
		{
			Command = 1,
			Executable,
			FriendlyDocName,
			FriendlyAppName,
			NoOpen,
			ShellNewValue,
			DDECommand,
			DDEIfExec,
			DDEApplication,
			DDETopic,
			InfoTip,
			QuickTip,
			TileInfo,
			ContentType,
			DefaultIcon,
			ShellExtension,
			DropTarget,
			DelegateExecute,
			SupportedUriProtocols,
			ProgID,
			AppID,
			AppPublisher,
			AppIconReference,
			Max
		}

		[DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
		static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc,
			string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

		static string AssocQueryStringInvoke(AssocStr association, string @extension, string extra = null)
		{
			uint length = 0;
			var ret = AssocQueryString(AssocF.None, association, @extension, extra, null, ref length);
			// With a null output buffer the call reports success as 1 (S_FALSE) and writes the
			// needed length into length.
			if (ret != 1)
			{
				throw new InvalidOperationException
					("Could not determine associated string, unable to get the required buffer length. " +
					"Error code: " + ret);
			}

			var sb = new StringBuilder((int)length);
			ret = AssocQueryString(AssocF.None, association, @extension, extra, sb, ref length);
			if (ret != 0)
			{
				throw new InvalidOperationException("Could not determine associated string. " +
					"Error code: " + ret);
			}
			return sb.ToString();
		}

		public static string GetShellVerbExe(string ext, string verb = "open")
		{
			// The verb is passed as pszExtra, so GetShellVerbExe(".txt") returns the program
			// registered to open .txt files.
			return AssocQueryStringInvoke(AssocStr.Executable, ext, verb);
		}
	}
}
