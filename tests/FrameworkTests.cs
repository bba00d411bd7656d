/*
 * Tests framework utilities on their own: the Notify logging pipeline (handler, formatter, filter
 * and severity gates), PauseManager's token lock on the time scale, ClickMonitor's click counting
 * and BuiltInTexture2D's rebuild. Notify keeps static state, so SetUpNotify resets it at the start
 * of each logging test. The assembly attribute turns off parallel test runs, so tests sharing the
 * engine's and Notify's static state run one at a time.
 */
using System.Collections.Generic;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.Log;
using LanleVan.Framework.OnGUI;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class FrameworkTests
	{
		class Collect : ILogHandler
		{
			public readonly List<string> Lines = new List<string>();
			/// <summary>
			/// Keeps each delivered message, so tests can compare the whole output.
			/// </summary>
			public void Log(Object source, string msg) => Lines.Add(msg);
		}

		class Format : ILogFormatter
		{
			/// <summary>
			/// The messages in the results already begin with "FrameworkTests:", so the class name
			/// reaches Parse inside msg. This formatter only puts the severity in front.
			/// </summary>
			public string Parse(string msg, string className, MessageTypes severity, string trace) => severity + "|" + msg;
		}

		class DropSecret : ILogFilter
		{
			/// <summary>
			/// Returning true drops the message: anything containing "secret" is never delivered.
			/// </summary>
			public bool FilterMessage(ref string msg, ref string className, ref MessageTypes severity, ref bool generateTrace) => msg.Contains("secret");
		}

		/// <summary>
		/// Clears processes and overrides, sets the global level to Debug and registers a single
		/// process (collect, format, drop) at the given level. The propagate flag lets that process
		/// also receive messages above its level.
		/// </summary>
		static Collect SetUpNotify(MessageTypes level, bool propagate)
		{
			Notify.ClearLogProcesses();
			Notify.SeverityOverrides = new Dictionary<string, MessageTypes>();
			Notify.GlobalSeverity = MessageTypes.Debug;
			var handler = new Collect();
			Notify.AddLogHandler("collect", handler);
			Notify.AddLogFormatter("format", new Format());
			Notify.AddLogFilter("drop", new DropSecret());
			Notify.AddLogProcess(new[] { "collect" }, "format", new[] { "drop" }, level, propagate);
			return handler;
		}

		[Fact]
		public void NotifyPassesMessagesThroughFilterAndFormatterToTheHandlers()
		{
			Collect handler = SetUpNotify(MessageTypes.Warning, false);
			Notify log = Notify.GetInstance<FrameworkTests>();
			log.Warning(null, "hull {0}%", 40);
			log.Warning(null, "a secret");
			// The process is registered for Warning without propagation, so an Error never reaches
			// it.
			log.ErrorNoTrace(null, "not registered for Error");
			Assert.Equal(new[] { "Warning|FrameworkTests:hull 40%" }, handler.Lines);
		}

		[Fact]
		public void NotifyGatesBySeverityAndClassOverride()
		{
			Collect handler = SetUpNotify(MessageTypes.Info, true);
			Notify log = Notify.GetInstance<FrameworkTests>();
			// With the global level at Warning, Info is dropped. A class override at Info then
			// lets Info through, and an override at Error drops a Warning.
			Notify.GlobalSeverity = MessageTypes.Warning;
			log.Info(null, "dropped by the global level");
			Notify.SetSeverityOverride("FrameworkTests", MessageTypes.Info);
			log.Info(null, "let through by the override");
			Notify.SetSeverityOverride("FrameworkTests", MessageTypes.Error);
			log.Warning(null, "dropped by the override");
			// With propagation on, the Info process also receives the Error.
			log.ErrorNoTrace(null, "error reaches the propagated process");
			Assert.Equal(new[] { "Info|FrameworkTests:let through by the override", "Error|FrameworkTests:error reaches the propagated process" }, handler.Lines);
		}

		[Fact]
		public void NotifyRefusesAnUnknownHandlerName()
		{
			SetUpNotify(MessageTypes.Info, false);
			// Naming a handler that was never registered throws KeyNotFoundException.
			Assert.Throws<KeyNotFoundException>(() => Notify.AddLogProcess(new[] { "nowhere" }, "format", new string[0], MessageTypes.Info));
		}

		[Fact]
		public void PauseLockHoldsUntilTheLastTokenIsReleased()
		{
			Engine.Reset();
			var pause = new GameObject("Pause").AddComponent<PauseManager>();
			pause.RequestPause(LockToken.PauseMenu);
			Assert.Equal(0f, Time.timeScale);
			pause.RequestPause(LockToken.NewSurvivorMenu);
			// Pause requests are held per token. Time stays stopped while NewSurvivorMenu is still
			// held, even after PauseMenu is released twice.
			pause.RequestPause(LockToken.PauseMenu);
			pause.RequestUnpause(LockToken.PauseMenu);
			pause.RequestUnpause(LockToken.PauseMenu);
			Assert.Equal(0f, Time.timeScale);
			pause.RequestUnpause(LockToken.NewSurvivorMenu);
			Assert.Equal(1f, Time.timeScale);
			// Once no token is held, a further unpause leaves a time scale set elsewhere, 0.5
			// here, as it is.
			Time.timeScale = 0.5f;
			pause.RequestUnpause(LockToken.PauseMenu);
			Assert.Equal(0.5f, Time.timeScale);
		}

		[Fact]
		public void ClickMonitorTellsSingleFromDoubleClicks()
		{
			Engine.Reset();
			var clicks = new ClickMonitor(0.3f, 5f);
			clicks.Down(Vector2.zero);
			Engine.Frames(3);
			// A quick press and release counts 1, and a second press soon after at the same point
			// counts 2.
			Assert.Equal(1, clicks.Up(new Vector2(1f, 1f)));
			clicks.Down(new Vector2(1f, 1f));
			Engine.Frames(3);
			Assert.Equal(2, clicks.Up(new Vector2(1f, 1f)));

			clicks.Down(Vector2.zero);
			Assert.Equal(1, clicks.Up(Vector2.zero));
			Engine.Frames(30);
			clicks.Down(Vector2.zero);
			Assert.Equal(0, clicks.Up(Vector2.zero));
			clicks.Down(Vector2.zero);
			// A release 10 units from its press counts 0.
			Assert.Equal(0, clicks.Up(new Vector2(10f, 0f)));
		}

		[Fact]
		public void BuiltInTextureIsRebuiltAfterItWasDestroyed()
		{
			// Converting to Texture2D builds the texture from the encoded data. Once that texture
			// is destroyed, the next conversion builds a new one.
			var builtIn = new BuiltInTexture2D("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==");
			Texture2D first = builtIn;
			Assert.Equal((3, 2), (first.width, first.height));
			Object.DestroyImmediate(first);
			Texture2D second = builtIn;
			// Unity's overloaded equality reports a destroyed object as null, so this confirms the
			// second texture is alive. NotSame then compares the references.
			Assert.True(second != null);
			Assert.NotSame(first, second);
			Assert.Equal(3, second.width);
		}
	}
}
