/*
 * Drives the launcher window's status display: a Unity component holding labels, a progress bar
 * and a dialog that are set in the inspector, and writing progress, log text and an elapsed-time
 * clock into them. Progress reports arrive through ProgressChanged or an UpdateProgress variant.
 * Each variant hands the bar and size updates to Dispatcher, then sends one status string through
 * a Log variant, which replaces the Logs label text. The clock runs on a System.Threading.Timer
 * created by Schedule or a StartTimer variant; its callback counts seconds in _elapsedSeconds and
 * routes the label write and the caller's speed callback through Dispatcher.Invoke. Start resets
 * every label to a zero baseline, and string helpers append fixed suffixes to AppName or
 * LauncherName.
 */
using UnityEngine;
using TMPro;
using Launcher.Launcher.Scripts.UI;

namespace Launcher
{
	namespace Launcher
	{
		namespace Scripts
		{
			/// <summary>
			/// Sealed MonoBehaviour, so Unity creates it when it is attached to a GameObject. Its
			/// public fields are serialized, so their values come from the scene or prefab
			/// inspector rather than from code in this class.
			/// </summary>
			public sealed class LauncherData : MonoBehaviour
			{
				/// <summary>
				/// The settings below (URL, names and the launch and error flags) are plain
				/// serialized values set in the inspector; the name fields feed the bundle-name
				/// properties and GetCombinedText helpers further down.
				/// </summary>
				public string RemoteUrl;
				public string AppName;
				public string LauncherName;
				public bool LaunchAfterUpdate;
				public bool CloseAfterLaunch;
				/// <summary>
				/// Every UI write that goes through a lambda in this class is handed to this
				/// object, including the timer ticks, all UpdateProgress bodies and every Log
				/// variant.
				/// </summary>
				public Dispatcher Dispatcher;
				public ProgressBar ProgressBar;
				/// <summary>
				/// These labels are written directly by ResetComponents and the ShowStatus methods,
				/// and indirectly through Dispatcher by the timer and progress methods, so all of
				/// them must be assigned for those calls to succeed.
				/// </summary>
				public TextMeshProUGUI DownloadSpeed;
				public TextMeshProUGUI ProgressPercentage;
				public TextMeshProUGUI Logs;
				public TextMeshProUGUI ElapsedTime;
				public Dialog Dialog;
				public TextMeshProUGUI SizeProgress;
				public TextMeshProUGUI SoftwareVersion;
				/// <summary>
				/// Because this is a const, its value is compiled into any assembly that references
				/// it, so changing it also requires rebuilding those callers.
				/// </summary>
				public const string WorkspaceFolderName = "PATCHWorkspace";
				/// <summary>
				/// Holds only the most recently created timer. Each StartTimer variant overwrites
				/// it, and each StopTimer variant disposes whatever it holds at that moment, so
				/// stopping before any start dereferences a null field and throws.
				/// </summary>
				private System.Threading.Timer _timer;
				/// <summary>
				/// Counts timer ticks. The callback increments it on a thread-pool thread, and the
				/// dispatched lambda reads it. Nothing in this class resets it, so a newly started
				/// timer continues from the previous total.
				/// </summary>
				private int _elapsedSeconds;
				public bool DebugMode;
				public bool LaunchAnywayOnError;

				/// <summary>
				/// Returns LauncherName unchanged, with no extension, unlike LauncherBundleName,
				/// which appends .app.
				/// </summary>
				public string LauncherExecutableName {
					get { return LauncherName; }
				}

				/// <summary>
				/// Log and SetStatus both forward to Log11, so log messages and status messages
				/// land in the same Logs label, each replacing the previous text.
				/// </summary>
				public void Log(string message) {
					Log11(message);
				}

				public void SetStatus(string message) {
					Log11(message);
				}

				/// <summary>
				/// Starts the elapsed clock through StartTimer. The updateDownloadSpeed callback
				/// runs once per tick, right after the clock label is written, so the speed display
				/// refreshes in step with the clock.
				/// </summary>
				public void Schedule(System.Action updateDownloadSpeed) {
					StartTimer(updateDownloadSpeed);
				}

				/// <summary>
				/// Matches the EventHandler signature, so it can be subscribed to an event
				/// directly. It forwards to OnEvent1, whose body is empty, so handling the event
				/// leaves the display as it is.
				/// </summary>
				public void DownloadComplete(object sender, System.EventArgs e) {
					OnEvent1(sender, e);
				}

				/// <summary>
				/// Public entry point for progress reports; it delegates the whole update to
				/// UpdateProgress1.
				/// </summary>
				public void ProgressChanged(ProgressInfo progress) {
					UpdateProgress1(progress);
				}

				/// <summary>
				/// Bar, percentage and size labels are set inside a lambda given to
				/// Dispatcher.InvokeAsync, while the status text goes through Log6 as a separate
				/// dispatch. The order in which the two appear on screen therefore depends on how
				/// Dispatcher schedules them.
				/// </summary>
				public void UpdateProgress1(ProgressInfo progress) {
					Dispatcher.InvokeAsync(() => {
						// Clamps the divisor to at least 1, so a report with zero or negative
						// total steps cannot produce NaN or infinity in the float division. For
						// example, TotalSteps 0 with CurrentSteps 0 gives a bar value of 0.
						long total = System.Math.Max(progress.TotalSteps, 1L);
						// Casting CurrentSteps to float first forces floating-point division. With
						// two long operands, 512/2048 would truncate to 0; here it gives 0.25.
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						// Shows the report's own Percentage rather than the ratio computed for the
						// bar, so the label and the bar agree only if ProgressInfo keeps the two
						// consistent.
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						// Both sizes go through FormatUtility.FormatSize with the same second
						// argument and are joined with a slash. The raw TotalSteps is used here,
						// not the clamped total, so a zero total is shown as it is.
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log6(progress.GetStatusText());
				}

				/// <summary>
				/// Writes fixed strings into the four text labels, clears Logs and sets the bar to
				/// a fixed value. Unlike the UpdateProgress variants, it writes directly without
				/// Dispatcher, so it has to run on Unity's main thread.
				/// </summary>
				public void ShowStatus1() {
					ProgressPercentage.text = "UpdateRestartNeeded";
					DownloadSpeed.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs";
					ElapsedTime.text = "ICACLS";
					Logs.text = string.Empty;
					SizeProgress.text = "LauncherNonFatal";
					// The bar receives this value as given; nothing in this class clamps
					// ProgressBar.Progress.
					ProgressBar.Progress = 862f;
				}

				/// <summary>
				/// Zero due time and a one-second period make the first tick fire immediately. That
				/// tick raises the count to 1, so the clock first shows 00:01, not 00:00.
				/// </summary>
				public void StartTimer1(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						// Runs on the thread-pool thread that executes the timer callback, before
						// any dispatching, so the count advances even if dispatched work is
						// delayed.
						_elapsedSeconds++;
						// Unity objects are generally usable only from the main thread, and timer
						// callbacks arrive on pool threads, which is why the label write and the
						// speed callback are wrapped in Dispatcher.Invoke.
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							// Splits the count into minutes and seconds: 125 gives 2 and 5, shown
							// as 02:05. The 00 format pads to two digits but does not cap the
							// value, so 6000 seconds shows as 100:00.
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							// Runs inside the same dispatched lambda, after the clock text, so the
							// caller's callback executes in the same context as the label write.
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent1(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Replaces, rather than appends to, the Logs text. The write is handed to
				/// Dispatcher.BeginInvoke with message captured in the closure.
				/// </summary>
				public void Log1(string message) {
					Dispatcher.BeginInvoke(() => Logs.text = message);
				}

				/// <summary>
				/// Disposing stops further ticks but leaves the field pointing at the disposed
				/// timer. A tick that is already running may still finish after Dispose returns, so
				/// ElapsedTime can change once more.
				/// </summary>
				public void StopTimer1() {
					_timer.Dispose();
				}

				/// <summary>
				/// Same replace-the-label behaviour as Log1, but handed to Dispatcher.Enqueue.
				/// </summary>
				public void Log2(string message) {
					Dispatcher.Enqueue(() => Logs.text = message);
				}

				/// <summary>
				/// Same body as StartTimer. Calling any StartTimer variant while a timer is running
				/// replaces the reference, and after that only the newer timer can be reached
				/// through _timer.
				/// </summary>
				public void StartTimer2(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Like every StopTimer variant, this disposes whichever timer _timer currently
				/// references, no matter which StartTimer variant created it.
				/// </summary>
				public void StopTimer2() {
					_timer.Dispose();
				}

				public void OnEvent2(object sender, System.EventArgs e) {
				}

				public void OnEvent3(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Same bar and size update as UpdateProgress1, handed to Dispatcher.Post, followed
				/// by the steps text through Log2.
				/// </summary>
				public void UpdateProgress2(ProgressInfo progress) {
					Dispatcher.Post(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log2(progress.GetStepsText());
				}

				public void StopTimer3() {
					_timer.Dispose();
				}

				/// <summary>
				/// Appends a single equals sign to LauncherName. Because string concatenation
				/// treats null as empty, a null LauncherName yields just the suffix.
				/// </summary>
				public string GetCombinedText1() {
					return LauncherName + "=";
				}

				/// <summary>
				/// Private forwarder to ShowStatus5; Refresh8 does the same.
				/// </summary>
				private void Refresh1() {
					ShowStatus5();
				}

				public void StopTimer4() {
					_timer.Dispose();
				}

				/// <summary>
				/// Another copy of the one-second clock; it shares _timer and _elapsedSeconds with
				/// every other variant.
				/// </summary>
				public void StartTimer3(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Same shape as ShowStatus1: fixed text in four labels, an empty Logs and a fixed
				/// bar value, written directly on the calling thread.
				/// </summary>
				public void ShowStatus2() {
					ProgressPercentage.text = "";
					DownloadSpeed.text = "Error downloading \"{0}\": {1}";
					ElapsedTime.text = "IsUpdateAvailable";
					Logs.text = string.Empty;
					SizeProgress.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs";
					ProgressBar.Progress = 576f;
				}

				/// <summary>
				/// Bar update handed to Dispatcher.Post; the status line comes from
				/// GetPercentageText and goes through Log8.
				/// </summary>
				public void UpdateProgress3(ProgressInfo progress) {
					Dispatcher.Post(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log8(progress.GetPercentageText());
				}

				public void StopTimer5() {
					_timer.Dispose();
				}

				/// <summary>
				/// Direct writes again, so this must run on the main thread like the other
				/// ShowStatus methods.
				/// </summary>
				public void ShowStatus3() {
					ProgressPercentage.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
					DownloadSpeed.text = "Size";
					ElapsedTime.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
					Logs.text = string.Empty;
					SizeProgress.text = "HandleBundleUpdate";
					ProgressBar.Progress = 551f;
				}

				public void StartTimer4(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void StopTimer6() {
					_timer.Dispose();
				}

				/// <summary>
				/// Appends a fixed literal to AppName; a null AppName yields just the literal.
				/// </summary>
				public string GetCombinedText2() {
					return AppName + "RideSim";
				}

				public void OnEvent4(object sender, System.EventArgs e) {
				}

				public void StopTimer7() {
					_timer.Dispose();
				}

				/// <summary>
				/// Writes the zero baseline: 0%, zero speed, 00:00, an empty log, 0B/0B and an
				/// empty bar. Start, Refresh6 and Refresh7 all call it. It does not touch
				/// _elapsedSeconds, so the next tick continues counting from the previous total.
				/// </summary>
				public void ResetComponents() {
					ProgressPercentage.text = "0%";
					DownloadSpeed.text = "0B/s";
					ElapsedTime.text = "00:00";
					Logs.text = string.Empty;
					SizeProgress.text = "0B/0B";
					ProgressBar.Progress = 0f;
				}

				public void StopTimer8() {
					_timer.Dispose();
				}

				/// <summary>
				/// Appends a fixed literal to AppName; like the other helpers, it reads the field
				/// at call time, so inspector changes are reflected on the next call.
				/// </summary>
				public string GetCombinedText3() {
					return AppName + "TotalSize";
				}

				/// <summary>
				/// Clock variant identical to StartTimer, including the immediate first tick.
				/// </summary>
				public void StartTimer5(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent5(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Private forwarder to ShowStatus12.
				/// </summary>
				private void Refresh2() {
					ShowStatus12();
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Send. UpdateProgress6 uses it for its
				/// details line.
				/// </summary>
				public void Log3(string message) {
					Dispatcher.Send(() => Logs.text = message);
				}

				/// <summary>
				/// Returns AppName followed by a fixed literal.
				/// </summary>
				public string GetCombinedText4() {
					return AppName + "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs";
				}

				public void OnEvent6(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Appends a fixed literal to LauncherName.
				/// </summary>
				public string GetCombinedText5() {
					return LauncherName + "Version";
				}

				/// <summary>
				/// Fixed-text display reached through Refresh4 and Refresh11.
				/// </summary>
				public void ShowStatus4() {
					ProgressPercentage.text = "u";
					DownloadSpeed.text = "LauncherErrorReporter send failed. HTTP ";
					ElapsedTime.text = "2.6.3";
					Logs.text = string.Empty;
					SizeProgress.text = "WRN";
					ProgressBar.Progress = 1434f;
				}

				/// <summary>
				/// Bar update through Dispatcher.InvokeAsync, then the StatusMessage property, not
				/// a method, goes to Log2.
				/// </summary>
				public void UpdateProgress4(ProgressInfo progress) {
					Dispatcher.InvokeAsync(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log2(progress.StatusMessage);
				}

				public string GetCombinedText6() {
					return LauncherName + "\nRemote URL => ";
				}

				/// <summary>
				/// Fixed-text display reached through Refresh1 and Refresh8.
				/// </summary>
				public void ShowStatus5() {
					ProgressPercentage.text = "being used by another process";
					DownloadSpeed.text = "sender=";
					ElapsedTime.text = "Building signatures";
					Logs.text = string.Empty;
					SizeProgress.text = "Entries";
					ProgressBar.Progress = 522f;
				}

				public string GetCombinedText7() {
					return LauncherName + "00";
				}

				/// <summary>
				/// Private forwarder to ShowStatus6; Refresh10 does the same.
				/// </summary>
				private void Refresh3() {
					ShowStatus6();
				}

				/// <summary>
				/// Appends .app to AppName. A null AppName gives just .app, since concatenation
				/// treats null as empty.
				/// </summary>
				public string AppBundleName {
					get { return AppName + ".app"; }
				}

				public void ShowStatus6() {
					ProgressPercentage.text = " - Vendor: ";
					DownloadSpeed.text = "To";
					ElapsedTime.text = "], local=[";
					Logs.text = string.Empty;
					SizeProgress.text = "Size";
					ProgressBar.Progress = 1633f;
				}

				/// <summary>
				/// Direct, undispatched writes of fixed text, an empty log and a fixed bar value.
				/// </summary>
				public void ShowStatus7() {
					ProgressPercentage.text = "===> [";
					DownloadSpeed.text = "Re-downloading invalid files - attempt {0}";
					ElapsedTime.text = "IconIndex=0";
					Logs.text = string.Empty;
					SizeProgress.text = "==============================================================\n\n";
					ProgressBar.Progress = 614f;
				}

				public string GetCombinedText8() {
					return AppName + "/";
				}

				/// <summary>
				/// string.Concat with an empty second argument returns AppName's text, and returns
				/// an empty string rather than null when AppName is null.
				/// </summary>
				public string GetCombinedText9() {
					return string.Concat(AppName, "");
				}

				/// <summary>
				/// Bar update through Dispatcher.Schedule, then the size text through Log2.
				/// </summary>
				public void UpdateProgress5(ProgressInfo progress) {
					Dispatcher.Schedule(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log2(progress.GetSizeText());
				}

				/// <summary>
				/// Appends a fixed literal, which contains a line break, to AppName.
				/// </summary>
				public string GetCombinedText10() {
					return AppName + "'\n            TRASHED_APP='";
				}

				public string GetCombinedText11() {
					return AppName + "Chunk size cannot be exceed {0}";
				}

				public string GetCombinedText12() {
					return LauncherName + "\\\" \" with prompt \"";
				}

				/// <summary>
				/// Throws if called before any StartTimer variant has assigned _timer.
				/// </summary>
				public void StopTimer9() {
					_timer.Dispose();
				}

				public void OnEvent7(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Same fixed-text display pattern as the other ShowStatus methods.
				/// </summary>
				public void ShowStatus8() {
					ProgressPercentage.text = "127.0.0.1";
					DownloadSpeed.text = "] process INCOMPLETE: restart is needed! <===";
					ElapsedTime.text = "StartJobs";
					Logs.text = string.Empty;
					SizeProgress.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs";
					ProgressBar.Progress = 1475f;
				}

				/// <summary>
				/// One-second clock; its speed callback runs once per tick inside the dispatched
				/// lambda.
				/// </summary>
				public void StartTimer6(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Post.
				/// </summary>
				public void Log4(string message) {
					Dispatcher.Post(() => Logs.text = message);
				}

				/// <summary>
				/// Appends a fixed literal, ending in a newline, to LauncherName.
				/// </summary>
				public string GetCombinedText13() {
					return LauncherName + " vcore)\n";
				}

				public void OnEvent8(object sender, System.EventArgs e) {
				}

				public void OnEvent9(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Same body as StartTimer; the elapsed count it shows includes ticks from any
				/// earlier timer.
				/// </summary>
				public void StartTimer7(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent10(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer8(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer9(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Disposes the current timer and leaves the field set.
				/// </summary>
				public void StopTimer10() {
					_timer.Dispose();
				}

				/// <summary>
				/// Bar update through Dispatcher.RunOnMainThread; the details line goes through
				/// Log3, which uses Dispatcher.Send.
				/// </summary>
				public void UpdateProgress6(ProgressInfo progress) {
					Dispatcher.RunOnMainThread(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log3(progress.GetDetailsText());
				}

				public void StopTimer11() {
					_timer.Dispose();
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer10(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent11(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer11(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer12(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer13(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Private forwarder to ShowStatus4, like Refresh11.
				/// </summary>
				private void Refresh4() {
					ShowStatus4();
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer14(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Same as Log1: the text is replaced through Dispatcher.BeginInvoke.
				/// </summary>
				public void Log5(string message) {
					Dispatcher.BeginInvoke(() => Logs.text = message);
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer15(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Fixed-text display, written directly on the calling thread.
				/// </summary>
				public void ShowStatus9() {
					ProgressPercentage.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
					DownloadSpeed.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs";
					ElapsedTime.text = "Update";
					Logs.text = string.Empty;
					SizeProgress.text = "The URL ";
					ProgressBar.Progress = 131f;
				}

				/// <summary>
				/// The variant Schedule calls. As with the others, the first tick is immediate, and
				/// each later tick adds one second to _elapsedSeconds.
				/// </summary>
				public void StartTimer(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Appends a fixed literal to LauncherName.
				/// </summary>
				public string GetCombinedText14() {
					return LauncherName + ", Found: ";
				}

				/// <summary>
				/// Appends a literal containing format placeholders; this method only concatenates
				/// it and does not fill them.
				/// </summary>
				public string GetCombinedText15() {
					return LauncherName + "Error downloading \"{0}\": {1}";
				}

				public void OnEvent12(object sender, System.EventArgs e) {
				}

				public void StopTimer12() {
					_timer.Dispose();
				}

				/// <summary>
				/// Appends a literal with placeholders; the braces stay unformatted in the returned
				/// string.
				/// </summary>
				public string GetCombinedText16() {
					return LauncherName + "{0}: {1}%";
				}

				public void StopTimer13() {
					_timer.Dispose();
				}

				/// <summary>
				/// Bar update through Dispatcher.Dispatch, then the summary text through Log7,
				/// which uses Dispatcher.Enqueue.
				/// </summary>
				public void UpdateProgress7(ProgressInfo progress) {
					Dispatcher.Dispatch(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log7(progress.GetSummaryText());
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer16(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent13(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Appends a fixed multi-sentence message to LauncherName, with no separator, so
				/// the name runs straight into the first word.
				/// </summary>
				public string GetCombinedText17() {
					return LauncherName + "A required installation folder could not be found. This can happen if the folder was moved, renamed, or deleted while updating.\n\nPlease restart the launcher and try again. If the problem persists, please reinstall the application.";
				}

				/// <summary>
				/// Fixed-text display with the same direct-write rule as the others.
				/// </summary>
				public void ShowStatus10() {
					ProgressPercentage.text = "Unable to start the Launcher at ";
					DownloadSpeed.text = "0";
					ElapsedTime.text = "Update Failed";
					Logs.text = string.Empty;
					SizeProgress.text = "UpdateRestartNeeded";
					ProgressBar.Progress = 30f;
				}

				public void OnEvent14(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Execute; UpdateProgress1, and so
				/// ProgressChanged, ends here.
				/// </summary>
				public void Log6(string message) {
					Dispatcher.Execute(() => Logs.text = message);
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer17(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent15(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer18(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Fixed-text display reached through Refresh9.
				/// </summary>
				public void ShowStatus11() {
					ProgressPercentage.text = "Entries";
					DownloadSpeed.text = "Cannot decompress the SAFE MODE archive.";
					ElapsedTime.text = "url";
					Logs.text = string.Empty;
					SizeProgress.text = " to ";
					ProgressBar.Progress = 347f;
				}

				/// <summary>
				/// Fixed-text display reached through Refresh2.
				/// </summary>
				public void ShowStatus12() {
					ProgressPercentage.text = "The signature file appears to be corrupt.";
					DownloadSpeed.text = "GetBuildDefinition";
					ElapsedTime.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
					Logs.text = string.Empty;
					SizeProgress.text = "Entries";
					ProgressBar.Progress = 1650f;
				}

				/// <summary>
				/// Appends a literal that begins with a newline, so AppName ends up on its own
				/// line.
				/// </summary>
				public string GetCombinedText18() {
					return AppName + "\nGetTempPath() => ";
				}

				private void Refresh5() {
					ShowStatus3();
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Enqueue, the same call Log2 makes.
				/// </summary>
				public void Log7(string message) {
					Dispatcher.Enqueue(() => Logs.text = message);
				}

				public void OnEvent16(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Bar update through Dispatcher.BeginInvoke, then the summary through Log9.
				/// </summary>
				public void UpdateProgress8(ProgressInfo progress) {
					Dispatcher.BeginInvoke(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log9(progress.GetSummaryText());
				}

				public void OnEvent17(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Bar update through Dispatcher.Run, then the elapsed text through Log9.
				/// </summary>
				public void UpdateProgress9(ProgressInfo progress) {
					Dispatcher.Run(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log9(progress.GetElapsedText());
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Submit.
				/// </summary>
				public void Log8(string message) {
					Dispatcher.Submit(() => Logs.text = message);
				}

				/// <summary>
				/// Fixed-text display reached through Refresh12.
				/// </summary>
				public void ShowStatus13() {
					ProgressPercentage.text = "\\t";
					DownloadSpeed.text = "\n";
					ElapsedTime.text = "==============================================================\n";
					Logs.text = string.Empty;
					SizeProgress.text = "ArchiveName";
					ProgressBar.Progress = 908f;
				}

				/// <summary>
				/// Bar update through Dispatcher.Invoke, the same call the timer uses, then the
				/// percentage text through Log10.
				/// </summary>
				public void UpdateProgress10(ProgressInfo progress) {
					Dispatcher.Invoke(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log10(progress.GetPercentageText());
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Push; UpdateProgress8 and
				/// UpdateProgress9 both use it.
				/// </summary>
				public void Log9(string message) {
					Dispatcher.Push(() => Logs.text = message);
				}

				/// <summary>
				/// Bar update through Dispatcher.Defer, then the remaining-time text through Log1.
				/// </summary>
				public void UpdateProgress11(ProgressInfo progress) {
					Dispatcher.Defer(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log1(progress.GetRemainingText());
				}

				/// <summary>
				/// Replaces the Logs text through Dispatcher.Queue.
				/// </summary>
				public void Log10(string message) {
					Dispatcher.Queue(() => Logs.text = message);
				}

				/// <summary>
				/// Appends a fixed sentence directly after LauncherName.
				/// </summary>
				public string GetCombinedText19() {
					return LauncherName + "The signature file uses a newer file format than this program can handle.";
				}

				/// <summary>
				/// Private route back to the zero baseline, like Refresh7.
				/// </summary>
				private void Refresh6() {
					ResetComponents();
				}

				public void OnEvent18(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer19(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent19(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Bar update through Dispatcher.Submit, then the speed text through Log2.
				/// </summary>
				public void UpdateProgress12(ProgressInfo progress) {
					Dispatcher.Submit(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log2(progress.GetSpeedText());
				}

				/// <summary>
				/// Bar update through Dispatcher.Invoke, then StatusMessage through Log11.
				/// </summary>
				public void UpdateProgress13(ProgressInfo progress) {
					Dispatcher.Invoke(() => {
						long total = System.Math.Max(progress.TotalSteps, 1L);
						ProgressBar.Progress = (float)progress.CurrentSteps / total;
						ProgressPercentage.text = progress.Percentage.ToString() + "%";
						SizeProgress.text = FormatUtility.FormatSize(progress.CurrentSteps, 2) + "/" + FormatUtility.FormatSize(progress.TotalSteps, 2);
					});
					Log11(progress.StatusMessage);
				}

				public void OnEvent20(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Appends a fixed word to LauncherName.
				/// </summary>
				public string GetCombinedText20() {
					return LauncherName + "Update";
				}

				/// <summary>
				/// Appends a fixed literal that contains a quote character, which is left unescaped
				/// in the result.
				/// </summary>
				public string GetCombinedText21() {
					return LauncherName + "+x \"";
				}

				private void Refresh7() {
					ResetComponents();
				}

				private void Refresh8() {
					ShowStatus5();
				}

				/// <summary>
				/// Appends a fixed sentence directly after AppName.
				/// </summary>
				public string GetCombinedText22() {
					return AppName + "No updater definition found. The Launcher cannot be validated or updated.";
				}

				/// <summary>
				/// Private forwarder to ShowStatus11.
				/// </summary>
				private void Refresh9() {
					ShowStatus11();
				}

				/// <summary>
				/// Fixed-text display written directly on the calling thread.
				/// </summary>
				public void ShowStatus14() {
					ProgressPercentage.text = "start \"\" \"";
					DownloadSpeed.text = "Operation";
					ElapsedTime.text = "\nAvailable: ";
					Logs.text = string.Empty;
					SizeProgress.text = ".";
					ProgressBar.Progress = 1330f;
				}

				public void StopTimer14() {
					_timer.Dispose();
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer20(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				public void OnEvent21(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Appends .app to LauncherName; it is the bundle counterpart of
				/// LauncherExecutableName.
				/// </summary>
				public string LauncherBundleName {
					get { return LauncherName + ".app"; }
				}

				/// <summary>
				/// Unity calls Start once, before the component's first Update, so the labels show
				/// the zero baseline from the first frame. Every label and ProgressBar must be
				/// assigned, because ResetComponents writes to each.
				/// </summary>
				void Start() { ResetComponents(); }

				public void StopTimer15() {
					_timer.Dispose();
				}

				private void Refresh10() {
					ShowStatus6();
				}

				/// <summary>
				/// Fixed-text display following the same pattern.
				/// </summary>
				public void ShowStatus15() {
					ProgressPercentage.text = "/Users/devuser/Projects/RideSim/RideSim2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs";
					DownloadSpeed.text = "\nGetRemoteBuildsIndexUrl() => ";
					ElapsedTime.text = "] process INCOMPLETE: restart is needed! <===";
					Logs.text = string.Empty;
					SizeProgress.text = "Attributes";
					ProgressBar.Progress = 204f;
				}

				/// <summary>
				/// Appends a fixed word to AppName.
				/// </summary>
				public string GetCombinedText23() {
					return AppName + "Patches";
				}

				/// <summary>
				/// Target of Log, SetStatus and UpdateProgress13. It uses Dispatcher.Invoke, the
				/// same call the timer callbacks use.
				/// </summary>
				public void Log11(string message) {
					Dispatcher.Invoke(() => Logs.text = message);
				}

				public void StopTimer16() {
					_timer.Dispose();
				}

				private void Refresh11() {
					ShowStatus4();
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer21(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Private forwarder to ShowStatus13.
				/// </summary>
				private void Refresh12() {
					ShowStatus13();
				}

				public void OnEvent22(object sender, System.EventArgs e) {
				}

				/// <summary>
				/// Identical clock variant.
				/// </summary>
				public void StartTimer22(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}

				/// <summary>
				/// Last clock variant; like all the others, it shares _timer and _elapsedSeconds,
				/// so any StopTimer variant stops it.
				/// </summary>
				public void StartTimer23(System.Action updateDownloadSpeed) {
					_timer = new System.Threading.Timer(state => {
						_elapsedSeconds++;
						Dispatcher.Invoke(() => {
							int minutes = _elapsedSeconds / 60;
							int seconds = _elapsedSeconds % 60;
							ElapsedTime.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
							updateDownloadSpeed();
						});
					}, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1d));
				}
			}
		}
	}
}
