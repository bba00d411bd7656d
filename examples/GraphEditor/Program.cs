// The behaviour-graph editor's host (the Unity editor's part): opens the editor on the enemy's graph as the scene builds it,
// enters the create-node state from a node's output, shows each node's view, draws the command window and presses Execute.
using System;
using System.Linq;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using LanleVan.Vignette.VignettitorCore;
using RENNOTIA.Behavior;
using UnityEngine;
using UnityEngine.Host;

BehaviorGraph graph = Start.Enemies.Graph();
var editor = new BehaviorGraphVignettitor(graph, new VignettitorDataController());

editor.EnterCreateNodeState(0, 1, new Vector2(200f, 100f));
var state = (NewBehaviorNodeState)editor.state;
Console.WriteLine($"{state.GetType().Name}: a new node under node {state.parent} ({graph.nodes[state.parent].name}), output {state.OutputIndex}, at {state.position}; {state.nodeMenu.GetType().Name} offers:");
foreach (var item in state.nodeMenu.items)
	Console.WriteLine($"  {item.Key} -> {item.Value.Name}");

foreach (VignetteNode node in graph.nodes)
{
	VignetteNodeView view = VignetteNodeView.Create(node);
	view.Draw(new Rect(0f, 0f, 150f, 60f));
	string outputs = string.Join(", ", Enumerable.Range(0, node.Children.Length).Select(c => view.GetConnectionLabel(c) + " -> " + (node.Children[c] != null ? node.Children[c].NodeID.ToString() : "none")));
	Console.WriteLine($"node {node.NodeID} {node.name}: {view.GetType().Name} {view.Color}, outputs [{outputs}]");
}

new GameObject("Behavior Graph Editor").AddComponent<CommandWindow>().editor = editor;
Engine.Frame();
foreach (string line in HostScreen.Lines())
	Console.WriteLine(line);
Console.WriteLine("press Execute");
HostGUI.Press("Execute");
Engine.Frame();

// The editor window: each IMGUI pass draws the editor's command window; an exception shows as its message.
class CommandWindow : MonoBehaviour
{
	public BehaviorGraphVignettitor editor;

	void OnGUI()
	{
		try
		{
			editor.DrawCommands(0);
		}
		catch (Exception e)
		{
			Console.WriteLine("Execute: " + e.Message);
		}
	}
}
