/*
 * Builds new Selectable arrays with one or several items added or removed, leaving the input array
 * as it was. Each method copies the input into an ArrayList, edits that list and converts it back
 * to a typed array, so every call allocates a fresh array. Selections uses the list overloads to
 * fold its queued additions and removals into its registry.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    public class SelectionArrayHelper
    {
        //adds a object to an array and returns it
        public static Selectable[] Add(Selectable n, Selectable[] list)
        {
            ArrayList stuff = new ArrayList();
            foreach (Selectable s in list)
            {
                stuff.Add(s);
            }
            stuff.Add(n);
            return stuff.ToArray(typeof(Selectable)) as Selectable[];
        }

        //remove a indexed object from an array
        public static Selectable[] Remove(int index, Selectable[] list)
        {
            ArrayList stuff = new ArrayList();
            foreach (Selectable s in list)
            {
                stuff.Add(s);
            }
            // RemoveAt throws ArgumentOutOfRangeException unless index is between 0 and
            // list.Length - 1.
            stuff.RemoveAt(index);
            return stuff.ToArray(typeof(Selectable)) as Selectable[];
        }

        //remove a object from an array and return it
        public static Selectable[] Remove(Selectable c, Selectable[] list)
        {
            ArrayList stuff = new ArrayList();
            foreach (Selectable s in list)
            {
                stuff.Add(s);
            }
            // ArrayList.Remove drops only the first match and does nothing when c is absent, so
            // duplicates stay.
            stuff.Remove(c);
            return stuff.ToArray(typeof(Selectable)) as Selectable[];
        }

        public static Selectable[] Add(ArrayList addList, Selectable[] list)
        {
            ArrayList stuff = new ArrayList();
            foreach (var s in list)
            {
                stuff.Add(s);
            }
            // Entries are appended in order after the existing ones, with no duplicate check.
            foreach (Selectable s in addList)
            {
                stuff.Add(s);
            }
            return stuff.ToArray(typeof(Selectable)) as Selectable[];
        }

        public static Selectable[] Remove(ArrayList removeList, Selectable[] list)
        {
            ArrayList stuff = new ArrayList();
            foreach (var s in list)
            {
                stuff.Add(s);
            }
            foreach (Selectable s in removeList)
            {
                // Each entry removes one occurrence, so an item listed twice here removes two
                // copies.
                stuff.Remove(s);
            }
            return stuff.ToArray(typeof(Selectable)) as Selectable[];
        }
    }
}
