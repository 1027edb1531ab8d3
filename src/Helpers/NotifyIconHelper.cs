/*
 * Builds the tray icon's context menu and wires each entry to a static handler that opens windows,
 * toggles autostart, checks for updates or exits. The shared Config supplies the autostart check
 * mark and the tooltip's address. InitializeSystemTrayIcon stores UpdateChecker for the update
 * entry, so it must run before that entry is clicked. Further helpers swap the icon between its
 * normal and error image and show balloon tips, and errors are also passed to LogHelper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using MobileScan.Config;
using MobileScan.Interfaces;
using MobileScan.Properties;
using MobileScan.ViewModels.ItemLogViewModels;
using MobileScan.Views.ItemLog;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Application = System.Windows.Application;
using Resources = MobileScan.Properties.Resources;

namespace MobileScan.Helpers
{
	public class NotifyIconHelper
	{
		public const string AppName = "MobileScan";
		/// <summary>
		/// Loaded when the class is first used; the autostart toggle reads it again before it
		/// changes Autostart, so settings saved meanwhile are kept.
		/// </summary>
		public static Config.Config Config { get; set; } = ConfigHandler.ReadConfig();
		public static List<MenuItem> List { get; set; }
		public static IUpdateChecker UpdateChecker { get; set; }
		public static void InitializeSystemTrayIcon(NotifyIcon notifyIcon, IUpdateChecker updateChecker)
		{
			if (notifyIcon == null)
			{
				notifyIcon = new NotifyIcon();
			}

			UpdateChecker = updateChecker;

			var itemSettings = new MenuItem("Einstellungen anzeigen", ShowSettingsAction);

			var itemScans = new MenuItem("Scans anzeigen", ScansAction);

			// The check mark starts from the Config loaded when the class was first used;
			// AutostartAction flips it on each click.
			var itemAutostart = new MenuItem("Mit Windows starten", AutostartAction) { Checked = Config.Autostart };

			var itemCheckUpdate = new MenuItem("Auf Updates überprüfen", CheckUpdateAction);

			var itemClose = new MenuItem("Beenden", CloseAction);
			var itemReset = new MenuItem("Reset", ResetAction);

			// Passing "-" as item text adds a separator line between the groups of entries.
			var ctxt = new ContextMenu();
			ctxt.MenuItems.Add(itemSettings);
			ctxt.MenuItems.Add("-");

			ctxt.MenuItems.Add(itemScans);
			ctxt.MenuItems.Add("-");

			ctxt.MenuItems.Add(itemAutostart);
			ctxt.MenuItems.Add("-");
			
			ctxt.MenuItems.Add(itemCheckUpdate);
			ctxt.MenuItems.Add("-");

			ctxt.MenuItems.Add(itemClose);

			notifyIcon.Text = "MobileScan (" + Config.Ip + ")";
			notifyIcon.Visible = true;
			notifyIcon.Icon = Properties.Resources.Icon;
			notifyIcon.ContextMenu = ctxt;
			// A click on the icon and a click on a balloon tip both go to the same handler, which
			// decides whether to open the settings window.
			notifyIcon.Click += NotifyIconOnClick;
			notifyIcon.BalloonTipClicked += NotifyIconOnClick;
		}

		private static void NotifyIconOnClick(object sender, EventArgs e)
		{
			try
			{
				// BalloonTipClicked passes plain EventArgs and opens settings; of the mouse clicks
				// only the left one does.
				if (!(e is MouseEventArgs mouseArgs) || mouseArgs.Button == MouseButtons.Left)
				{
					((App)Application.Current).SettingsWindow.Show();
				}
			}
			catch (Exception ex) {
				var desc = $"NotifyIcon Mouse Event konnte nicht umgewandelt werden ({ex.Message})";
				var alert = new Alert($"NotifyIconError", desc, LevelEnum.Error);
				LogHelper.Log(alert);
			}
		}

		public static void ScansAction(object sender, EventArgs e)
		{
			// Each click builds a new non-modal window with its own view model, so several scan
			// lists can be open at once.
			var window = new Window();
			var itemLogDialog = new ItemLogDialog();
			var viewModel = new ItemLogViewModel();
			itemLogDialog.DataContext = viewModel;
			window.Content = itemLogDialog;
			window.Show();
		}

		public static void AutostartAction(object sender, EventArgs e)
		{
			var item = (MenuItem)sender;
			Config = ConfigHandler.ReadConfig();
			// The menu's check mark drives the change: it is flipped first, and its new value is
			// then copied into Config and reflected in the registry.
			item.Checked = !item.Checked;

			if (item.Checked == true)
            {
				Config.Autostart = item.Checked;
				// The per-user Run key lists programs Windows starts at sign-in; the value name is
				// AppName and its data is this assembly's file path.
				using (var key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", writable: true))
				{
					key.SetValue(AppName, Assembly.GetExecutingAssembly().Location);
				}
			}
			else
			{
				Config.Autostart = item.Checked;
				using (var key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", writable: true))
				{
					// Passing false means no exception is thrown when the value is already absent.
					key.DeleteValue(AppName, false);
				}
			}

			ConfigHandler.WriteConfig(Config);
		}

		public static void CheckUpdateAction(object sender, EventArgs e)
		{
			UpdateChecker.Check(true);
		}

		public static void CloseAction(object sender, EventArgs e)
		{
			// The closing banner has to be written first, because Exit ends the process with code
			// 0 and nothing after it runs.
			LogHelper.StopLog();
			System.Environment.Exit(0);
		}

		public static void ResetAction(object sender, EventArgs e)
		{
			ConfigHandler.ResetConfig();
			ProfileHandler.ResetProfiles();
		}

		public static void ShowSettingsAction(object sender, EventArgs e)
		{
			((App)Application.Current).SettingsWindow.Show();
		}

		public static void ShowAndLogError(NotifyIcon notifyIcon, Exception e)
		{
			// The log entry gets the message, help link and stack trace, while the balloon below
			// shows only the message.
			var alert = new Alert("Fehler", $"{e.Message} / {e.HelpLink} / {e.StackTrace}", LevelEnum.Error);
			LogHelper.Log(alert);
			notifyIcon.BalloonTipTitle = "Fehler";
			notifyIcon.BalloonTipText = e.Message;
			// 3000 is the timeout in milliseconds passed to ShowBalloonTip.
			notifyIcon.ShowBalloonTip(3000);
		}

		public static void SetDisconnectedIcon(NotifyIcon notifyIcon)
		{
			notifyIcon.Icon = Properties.Resources.Icon_error;
		}

		public static void SetConnectedIcon(NotifyIcon notifyIcon)
		{
			notifyIcon.Icon = Properties.Resources.Icon;
		}

		public static void ShowMessage(NotifyIcon notifyIcon, string title, string text)
		{
			notifyIcon.BalloonTipTitle = title;
			notifyIcon.BalloonTipText = text;
			notifyIcon.ShowBalloonTip(3000);
		}
	}
}
