/*
 * Singleton holding the registry of scene selectables, the current selection, and the click and
 * box-drag picking. Selectables queue themselves in pending lists, and UpdateList folds those into
 * the registry array before every registry query. SetOptions must run, which SelectionStarter does
 * in Awake, before clicking, dragging, marker or option queries, since they all read
 * handlerObject. Selection changes go through SetSelected on each Selectable so markers and events
 * stay in step with the selections list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
	public class Selections {
		#region delcarations

		//singleton pattern
		private static Selections instance;

        /// <summary>
        /// Pending additions waiting for UpdateList.
        /// </summary>
        private ArrayList tmpSelectable = null;
	    /// <summary>
	    /// Pending removals; Remove queues entries here.
	    /// </summary>
	    private ArrayList tmpDelete = null;
		private Selectable[] selectable;
	    /// <summary>
	    /// Current selection, kept apart from the registry array.
	    /// </summary>
	    private ArrayList selections;

		private SelectionStarter handlerObject;

		/// <summary>
		/// When true, Selectable ignores left-click selection; DragSelection does not check it.
		/// </summary>
		private bool blockChange;

		//for dragging
		Rect guiRect = new Rect(0,0,0,0);
		#endregion

		#region Initialization

		// constructor
		private Selections()
		{
			// A second construction only logs and leaves the existing instance in place.
			if ( instance != null )
			{
				Debug.Log("There is already an instance of Selections!");
				return;
			}
			
			instance = this;
			
			Init();
		}


		// setting up the singleton
		public void Init()
		{
			// Resets registry, pending lists and selection to empty.
			selectable = new Selectable[0];
            tmpSelectable = new ArrayList();
            tmpDelete = new ArrayList();
			selections = new ArrayList();
		}


		// setting the options from the starter
		public void SetOptions( SelectionStarter starter )
		{
			handlerObject = starter;
			// Builds a 1x1 texture of dragColor, replacing any dragTexture set in the inspector;
			// DrawGUI stretches it over guiRect.
			if(handlerObject.useDragColor)
			{
				handlerObject.dragTexture = new Texture2D(1,1);
				handlerObject.dragTexture.SetPixel(0,0,handlerObject.dragColor);
				handlerObject.dragTexture.Apply();
			}
		}


		// gets a instance of Selections if there is none yet
		public static Selections Instance()
		{
			if ( instance == null )
			{
				// The constructor stores itself in instance, so the result needs no assignment
				// here.
				new Selections();
			}
			
			return instance;
		}


		// used to clear the static values on a new scene load
		public static void Clear()
		{
			// Replaces the registry and the selection without calling SetSelected, so selectables of
			// the old scene are dropped without being notified. The pending lists stay: the new
			// scene's selectables queued in Awake still arrive, and the old scene's queued removals
			// cancel its queued additions.
			Instance().selectable = new Selectable[0];
			Instance().selections = new ArrayList();
		}

		#endregion

		#region registry

		// okay, we collect the Selectables in a list on awake, making the comparisons much faster. If something is destroyed we call remove on it.
		public static void Add(Selectable s)
		{
		    // Deferred until the next UpdateList.
		    Instance().tmpSelectable.Add(s);
		}
		
		public static void Remove(Selectable s)
		{
			// Leaves the selection immediately without SetSelected being called, but stays in the
			// registry array until the next UpdateList.
			Instance().selections.Remove(s);
		    Instance().tmpDelete.Add(s);
		}

	    public static void UpdateList()
	    {
	        // Additions merge before removals, one occurrence per queued removal. Example: with
	        // registry [A], SetSelectable(false) then (true) queues A in both lists; adding gives
	        // [A, A] and removing drops the first, leaving [A].
	        if (Instance().tmpSelectable.Count > 0)
	        {
	            Instance().selectable = SelectionArrayHelper.Add(Instance().tmpSelectable, Instance().selectable);
	            Instance().tmpSelectable = new ArrayList();
	        }

	        if (Instance().tmpDelete.Count > 0)
	        {
	            Instance().selectable = SelectionArrayHelper.Remove(Instance().tmpDelete, Instance().selectable);
	            Instance().tmpDelete = new ArrayList();
	        }
	    }

		public static Selectable[] GetAllSceneSelectables()
		{
            UpdateList();
			return Instance().selectable;
		}
		
		
		
		public static GameObject[] GetAllSceneObjects()
		{
            UpdateList();
			GameObject[] go = new GameObject[Instance().selectable.Length];
			for(int i = 0; i < go.Length;++i)
			{
				go[i] = Instance().selectable[i].gameObject;
			}
			return go;
		}
		
		
		public static Transform[] GetAllSceneTransforms()
		{
            UpdateList();
			Transform[] tr = new Transform[Instance().selectable.Length];
			for(int i = 0; i < tr.Length;++i)
			{
				tr[i] = Instance().selectable[i].transform;
			}
			return tr;
		}
		
		public static int GetSelectableCount()
		{
            UpdateList();
			return Instance().selectable.Length;
		}
		#endregion
		
		#region selecting
		
		//We set the current selections to unselected and create a new list (since the other objects might get destroyed).
		public static void ClearSelection()
		{
			// SetSelected(false) on each destroys its marker and raises its deselection event.
			foreach ( Selectable s in Instance().selections )
			{
				s.SetSelected(false);
			}
			Instance().selections = new ArrayList();
		}
		
		
		public static void AddSelection(Selectable s, bool clear)
		{
			// With clear false, an already selected unit is toggled off. With clear true, the
			// selection is cleared and s selected again, so s ends as the only entry even if it
			// was selected before.
			if ( Instance().selections.Contains(s) && !clear)
			{
				RemoveSelection(s);
				return;
			}
			else
			{
				if ( clear )
				{
					ClearSelection();
				}

				s.SetSelected(true);
				Instance().selections.Add(s);
			}
		}
		
		public static void RemoveSelection(Selectable s)
		{
			// SetSelected(false) is called even when s is not in the selection.
			s.SetSelected(false);
			Instance().selections.Remove(s);
		}
		#endregion
		
		#region utility
		
		public static GameObject AddPrefabInstance(Transform selected)
		{
			GameObject go = null;
			// Returns null when no prefab is set.
			if ( Instance().handlerObject.selectionPrefab != null )
			{
				go = GameObject.Instantiate(Instance().handlerObject.selectionPrefab);
				
				if ( go != null )
				{
					// Placed at the unit, parented to it, then moved by prefabOffset.
					go.transform.position = selected.position;
					go.transform.parent = selected;
					go.transform.position += Instance().handlerObject.prefabOffset;
				}
			}
			return go;
		}
		
		
		
		public static Selectable[] GetSelected()
		{
            UpdateList();
			// Returns a snapshot array; later selection changes don't alter it.
			return Instance().selections.ToArray(typeof(Selectable)) as Selectable[];
		}
		
		public static GameObject[] GetSelectedObjects()
		{
            UpdateList();
			GameObject[] go = new GameObject[Instance().selections.Count];
			for(int i = 0; i < go.Length;++i)
			{
				go[i] = (Instance().selections[i] as Selectable).gameObject;
			}
			return go;
		}
		
		
		public static Transform[] GetSelectedTransforms()
		{
            UpdateList();
			Transform[] tr = new Transform[Instance().selections.Count];
			for(int i = 0; i < tr.Length;++i)
			{
				tr[i] = (Instance().selections[i] as Selectable).transform;
			}
			return tr;
		}
		
		
		/// <summary>
		/// Needs no UpdateList since the pending lists never touch selections.
		/// </summary>
		public static int GetSelectionCount()
		{
			return Instance().selections.Count;
		}
		
		
		#endregion

		#region clicking
		
		public static Selectable CheckClick(Vector3 pos)
		{
			Selectable result = null;

			// get the main camera and see what it hits
			Camera cam = Camera.main;
			// Requires Camera.main to be present.
			Ray ray = cam.ScreenPointToRay(pos);
			
			// The 2D path casts along the same screen ray with Physics2D.
			if ( Instance().handlerObject.use2DRaycasts )
			{
				RaycastHit2D hit;
				
				if ( Instance().handlerObject.ownRaySettings )
				{
					hit = Physics2D.Raycast(ray.origin, ray.direction, Instance().handlerObject.rayDistance, Instance().handlerObject.layerMask);
				}
				else
				{
					hit = Physics2D.Raycast(ray.origin, ray.direction);
				}
				
				// A hit on a collider without a Selectable still yields null.
				if ( hit.collider != null )
				{
					result = hit.transform.GetComponent<Selectable>();
				}
			}
			else
			{
				RaycastHit hit;

				// Chooses between the default raycast and one limited by rayDistance and
				// layerMask.
				if ( !Instance().handlerObject.ownRaySettings && Physics.Raycast(ray,out hit)  ||
				     Instance().handlerObject.ownRaySettings && Physics.Raycast(ray,out hit,Instance().handlerObject.rayDistance,Instance().handlerObject.layerMask))
				{
					Debug.DrawLine(ray.origin,ray.origin + ray.direction * Instance().handlerObject.rayDistance, Color.green, 0.25f );
					result = hit.transform.GetComponent<Selectable>();
				} else Debug.DrawLine(ray.origin,ray.origin + ray.direction * Instance().handlerObject.rayDistance, Color.grey, 0.25f );

			}
			return result;
		}

		public static bool IsMultiPressed()
		{
            // autoMulti makes every click and drag additive.
            return Instance().handlerObject.autoMulti || NullpointInputModule.Instance.MultiSelect;
		}
		
		public static bool EmptyClickClears()
		{
			return Instance().handlerObject.emptyClickClears;
		}


		#endregion
		
		#region dragging

		public static void DragSelection(Vector3 start , Vector3 end, bool sel)
		{
			// Flips y to top-left origin for the GUI rectangle. Example: Screen.height 1080, y 100
			// becomes 980.
			start.y = Screen.height - start.y;
			end.y = Screen.height - end.y;
			
			// Stored even when sel is false, so DrawGUI can show the box while dragging.
			Instance().guiRect = new Rect(Mathf.Min(start.x, end.x), Mathf.Min(start.y, end.y), Mathf.Abs(end.x - start.x), Mathf.Abs(end.y - start.y));
			
			Camera cam = Camera.main;
			
			if ( sel && cam != null )
			{
				List<Selectable> selected = new List<Selectable>();
				UpdateList();
				for ( int i = 0; i < Instance().selectable.Length; ++i)
				{
					if ( Instance().selectable[i] != null )
					{
						Vector3 projPos = cam.WorldToScreenPoint(Instance().selectable[i].transform.position);
						// Flipped the same way so the comparisons use matching coordinates.
						projPos.y = Screen.height - projPos.y;
						
						// Strict bounds in either drag direction: with start.x 100 and end.x 300,
						// a unit at 200 is inside but one at exactly 100 is not.
						if ( start.x < projPos.x && projPos.x < end.x ||
						    end.x < projPos.x && projPos.x < start.x)
						{
							if ( start.y < projPos.y && projPos.y < end.y ||
							    end.y < projPos.y && projPos.y < start.y)
							{
								selected.Add(Instance().selectable[i]);
							}
						}
					}
				}
				
				// An empty box changes nothing, even without multi-select.
				if ( selected.Count > 0 )
				{
					// Without multi-select, selected units outside the box are deselected; ones
					// inside stay and get no repeated events.
					if ( !IsMultiPressed() )
					{
						List<Selectable> removeList = new List<Selectable>();
						
						for ( int i = 0; i < Instance().selections.Count; ++i)
						{
							if ( !selected.Contains(Instance().selections[i] as Selectable ) )
							{
								removeList.Add(Instance().selections[i] as Selectable);
							}
						}
						
						for ( int i = 0; i < removeList.Count; ++i)
						{
							removeList[i].SetSelected(false);
							Instance().selections.Remove(removeList[i]);
						}
						
					}
					
					for ( int i = 0; i < selected.Count; ++i)
					{
						// The Contains check avoids a second marker and a duplicate entry.
						if ( !Instance().selections.Contains(selected[i]) )
						{
							selected[i].SetSelected(true);
							Instance().selections.Add(selected[i]);
						}
					}
				}
			}
		}
		
		public static bool IsImmediateSelect()
		{
			return Instance().handlerObject.immediateSelect;
		}

		public static void DrawGUI()
		{
			// Draws the last stored rectangle; GUI.DrawTexture only works when called during
			// OnGUI.
			if ( Instance().handlerObject.dragTexture != null )
			{
				GUI.DrawTexture(Instance().guiRect, Instance().handlerObject.dragTexture);
			}
		}
		#endregion

		public static bool IsChangeBlocked()
		{
			return Instance().blockChange;
		}
		public static void SetBlockChange(bool b)
		{
			// While true, Selectable skips left-click selection changes.
			Instance().blockChange = b;
		}

	}
}
