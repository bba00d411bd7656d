// A caller of LanleVan.Framework: logs through Notify (a handler, a formatter, a filter, severities and a class override),
// feeds ClickMonitor a click and a drag, and builds a BuiltInTexture2D from a small PNG.
using System;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.Log;
using LanleVan.Framework.OnGUI;
using UnityEngine;
using UnityEngine.Host;

Notify.AddLogHandler("console", new ConsoleOutput());
Notify.AddLogFormatter("default", new DefaultFormat());
Notify.AddLogFilter("no secrets", new NoSecrets());
Notify.AddLogProcess(new[] { "console" }, "default", new[] { "no secrets" }, MessageTypes.Info);
Notify.GlobalSeverity = MessageTypes.Info;
Notify log = Notify.GetInstance<Hull>();
log.Debug(null, "under the global severity: dropped");
log.Info(null, "hull at {0}%", 80);
log.Warning(null, "a secret: dropped by the filter");
log.Warning(null, "hull at {0}%", 40);
Notify.SetSeverityOverride("Hull", MessageTypes.Error);
log.Warning(null, "under the override: dropped");
log.ErrorNoTrace(null, "hull breached");

var clicks = new ClickMonitor(0.3f, 5f);
clicks.Down(new Vector2(100f, 100f));
Engine.Frames(3);
Console.WriteLine("click: " + clicks.Up(new Vector2(101f, 100f)));
clicks.Down(new Vector2(100f, 100f));
Engine.Frames(3);
Console.WriteLine("drag: " + clicks.Up(new Vector2(160f, 100f)));

Texture2D texture = new BuiltInTexture2D("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAEElEQVR4nGNocFCAIwacHADRZwqBZaYHGAAAAABJRU5ErkJggg==");
Console.WriteLine($"texture: {texture.width}x{texture.height}");

class Hull { }

class NoSecrets : ILogFilter
{
	public bool FilterMessage(ref string msg, ref string className, ref MessageTypes severity, ref bool generateTrace) => msg.Contains("secret");
}
