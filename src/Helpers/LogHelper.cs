/*
 * Appends timestamped lines to one text file per calendar day in the user's temp folder, filtered
 * by the LogLevel setting. Every write goes through CheckPath, which reloads the configuration
 * into the shared static Config and makes sure the day's file exists. The caller then opens a
 * StreamWriter in append mode and closes it after writing. Alert entries pass ShouldLog first,
 * while plain text entries and the start and stop banners are written unfiltered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MobileScan.Config;
using ObviFen.MobileScan.CommonComponents.Helpers;
using LevelEnum = ObviFen.MobileScan.CommonComponents.Helpers.LevelEnum;

namespace MobileScan.Helpers
{
	public class LogHelper
	{
		/// <summary>
		/// Shared by every static method; CheckPath and ShouldLog overwrite it with a fresh read on
		/// each call, so the constructor's load only holds until the next log call.
		/// </summary>
		public static Config.Config Config { get; set; }

		public LogHelper()
		{
			Config = ConfigHandler.ReadConfig();
		}
		private static string CheckPath()
        {
			Config = ConfigHandler.ReadConfig();
			var tmpPath = Path.GetTempPath();
			if (!Directory.Exists(tmpPath))
			{
				Directory.CreateDirectory(tmpPath);
			}

			var now = DateTime.Now;
			// Year, month and day are not zero-padded, so day 5 of month 3 gives a name ending in
			// _3_5.txt.
			var fileName = $"QRReaderLog_{now.Year}_{now.Month}_{now.Day}.txt";

			var path = tmpPath + "\\" + fileName;

			if (!File.Exists(path))
			{
				// FileMode.Create on a missing path makes an empty file, and the stream is closed
				// at once so the append writer can open the file afterwards.
				var s = new FileStream(path, FileMode.Create);
				s.Close();
			}

			return path;
		}
		/// <summary>
		/// Maps the configured LogLevel and an alert level to yes or no. Full passes every level,
		/// NoInfos drops only Major, and Simple passes only Support, Minor and Error. Any other
		/// setting value drops everything; for example, Simple with Major returns false.
		/// </summary>
		private static bool ShouldLog(LevelEnum level)
		{
			Config = ConfigHandler.ReadConfig();
			if (Config.LogLevel == "Full")
			{
				switch (level)
				{
					case LevelEnum.All:
						return true;

					case LevelEnum.Major:
						return true;

					case LevelEnum.Support:
						return true;

					case LevelEnum.Minor:
						return true;

					case LevelEnum.Error:
						return true;

					default:
						return true;
				}
			}

			if (Config.LogLevel == "NoInfos")
			{
				switch (level)
				{
					case LevelEnum.All:
						return true;

					case LevelEnum.Major:
						return false;

					case LevelEnum.Support:
						return true;

					case LevelEnum.Minor:
						return true;

					case LevelEnum.Error:
						return true;

					default:
						return true;
				}
			}

			if (Config.LogLevel == "Simple")
			{
				switch (level)
				{
					case LevelEnum.All:
						return false;

					case LevelEnum.Major:
						return false;

					case LevelEnum.Support:
						return true;

					case LevelEnum.Minor:
						return true;

					case LevelEnum.Error:
						return true;

					default:
						return false;
				}
			}

			return false;
		}
		public static void Log(string text)
		{
			var path = CheckPath();
			var now = DateTime.Now;

			var sw = new StreamWriter(path, true);
			// This overload skips ShouldLog, so plain messages are written at every LogLevel and
			// tagged Info.
			var toLog = $"{now}         | Info,   {text}";
			sw.WriteLine(toLog);
			sw.Close();
		}

		public static void Log(Alert alert, Result result = null)
		{
			if (ShouldLog(alert.Level))
			{
				var path = CheckPath();
				var now = DateTime.Now;

				var sw = new StreamWriter(path, true);
				var toLog = $"{now}         | {alert},   {alert.Beschreibung}";
				sw.WriteLine(toLog);
				sw.Close();
			}

			// Runs whether or not the alert was written, so the result also collects alerts that
			// the level filter held back.
			result?.AddAlert(alert);
		}

		public static void Log(List<Alert> alerts)
		{
			var path = CheckPath();
			// One timestamp is taken before the loop, so every entry of the batch carries the same
			// time, and the file is opened even when no alert passes the filter.
			var now = DateTime.Now;

			var sw = new StreamWriter(path, true);
			foreach (var alert in alerts)
			{
				if (ShouldLog(alert.Level))
				{
					var toLog = $"{now}         | {alert},   {alert.Beschreibung}";
					sw.WriteLine(toLog);
				}
			}

			sw.Close();
		}

		public static Result StartLog()
		{
			var result = new Result();

			var path = CheckPath();
			var now = DateTime.Now;

			var sw = new StreamWriter(path, true);
			// The header reads Config, which CheckPath has just reloaded, so it shows the settings
			// in force at the moment of the call.
			var toLog = $"{now}         {Environment.NewLine}" +
						$"{now}         ================================================================================================{Environment.NewLine}" +
						$"{now}         |                                       Programm gestartet{Environment.NewLine}" +
						$"{now}         | IP: {Config.Ip}:{Config.Port}{Environment.NewLine}" +
						$"{now}         | Desc: '{Config.Desc}'{Environment.NewLine}" +
						$"{now}         | Loglevel: {Config.LogLevel}{Environment.NewLine}" +
						$"{now}         | MaxBytes: {Config.MaxBytes}{Environment.NewLine}" +
						$"{now}         | AuthKeyDate: {Config.AuthKeyDate}{Environment.NewLine}" +
						$"{now}         |";
			sw.WriteLine(toLog);
			sw.Close();

			return result;
		}

		public static void StopLog()
		{
			var path = CheckPath();
			var now = DateTime.Now;

			var sw = new StreamWriter(path, true);
			var toLog = $"{now}         |{Environment.NewLine}" +
						$"{now}         |                                       Programm beendet{Environment.NewLine}" +
						$"{now}         ================================================================================================{Environment.NewLine}" +
						$"{now}         ";
			sw.WriteLine(toLog);
			sw.Close();
		}
	}
}
