// Stand-in for LanleVan.Vignette.Graph.OutputRule (graph library: how many outputs a node has).
namespace LanleVan.Vignette.Graph
{
	public class OutputRule
	{
		public enum Kind { Static, Variable, Passthrough }

		public readonly Kind kind;
		/// <summary>Fixed number of outputs (Static: as given, Passthrough: 1, Variable: 0 until connected).</summary>
		public readonly int count;

		OutputRule (Kind kind, int count)
		{
			this.kind = kind;
			this.count = count;
		}

		public static OutputRule Static (int count) { return new OutputRule (Kind.Static, count); }
		public static OutputRule Variable () { return new OutputRule (Kind.Variable, 0); }
		public static OutputRule Passthrough () { return new OutputRule (Kind.Passthrough, 1); }
	}
}
